/// <summary>
/// Holds event-name strings as compile-time constants, one field per name, so callers refer to a
/// field instead of retyping the text. Most values start with a group word such as Home_, Setting_,
/// Exit_, Guide_, Store_, Rate_us_, Play_, Finish_ or Luckyspin_, and the three at the top are
/// lowercase with no group prefix. Each field is const, so its text is copied into every assembly
/// that references it when that assembly compiles, and a changed value reaches other assemblies
/// only after they are rebuilt. No two fields here share a value.
/// </summary>
public static class FireBaseEventName
{
	/// <summary>
	/// Lowercase like the two fields after it, unlike the capitalised names that follow. The exact
	/// case is part of the value, so an ordinal comparison must use it as written.
	/// </summary>
	public const string EVENT_LEVEL_FINISH = "level_finish";

	public const string EVENT_LEVEL_ENTER = "level_enter";

	public const string EVENT_USER_BEHAVIOR = "user_behavior";

	public const string EVENT_HOME_START = "Home_start";

	public const string EVENT_HOME_CHALLENGE = "Home_chellenge";

	public const string EVENT_HOME_COINS = "Home_head_coins";

	public const string EVENT_HOME_SETTING = "Home_head_setting";

	public const string EVENT_SETTING_CLOSE = "Setting_close";

	public const string EVENT_SETTING_SOUND = "Setting_sound";

	public const string EVENT_SETTING_MUSIC = "Setting_music";

	public const string EVENT_SETTING_NOTIFICATION = "Setting_notification";

	public const string EVENT_SETTING_FEEDBACK = "Setting_feedback";

	public const string EVENT_SETTING_RATEUS = "Setting_rateus";

	public const string EVENT_SETTING_GIFT_CODE = "Setting_giftcode";

	public const string EVENT_SETTING_SHARE = "Setting_share";

	public const string EVENT_EXIT_NO = "Exit_no";

	public const string EVENT_EXIT_YES = "Exit_yes";

	public const string EVENT_EXIT_CLOSE = "Exit_close";

	public const string EVENT_GUIDE_OK = "Guide_ok";

	public const string EVENT_STORE_NOADS = "Store_noads";

	/// <summary>
	/// The digits are plain text inside the name. EVENT_STORE_99 through EVENT_STORE_4999 hold
	/// "Store_99" through "Store_4999", and nothing here treats them as numbers.
	/// </summary>
	public const string EVENT_STORE_99 = "Store_99";

	public const string EVENT_STORE_299 = "Store_299";

	public const string EVENT_STORE_499 = "Store_499";

	public const string EVENT_STORE_999 = "Store_999";

	public const string EVENT_STORE_1999 = "Store_1999";

	public const string EVENT_STORE_4999 = "Store_4999";

	public const string EVENT_STORE_CLOSE = "Store_close";

	public const string EVENT_RATE_US_SUBMIT = "Rate_us_submit";

	public const string EVENT_RATE_US_NO_THXS = "Rate_us_no_thxs";

	public const string EVENT_RATE_US_CLOSE = "Rate_us_close";

	public const string EVENT_PLAY_BOMB_WORD = "Play_bomb_word";

	public const string EVENT_PLAY_OK = "Play_ok";

	public const string EVENT_PLAY_ERROR = "Play_error";

	public const string EVENT_PLAY_ILLEGAL = "Play_illegal";

	public const string EVENT_PLAY_FEEDBACK = "Play_feedback";

	public const string EVENT_PLAY_SHUFFLE = "Play_shuffle";

	public const string EVENT_PLAY_BOMB = "Play_bomb";

	public const string EVENT_PLAY_HINT = "Play_hint";

	public const string EVENT_PLAY_FREEHINT = "Play_freehint";

	/// <summary>
	/// The firstguide and popup pairs share their leading text with
	/// PAGE_PLAY_FREEHINT_FIRSTGUIDE_SHOW and PAGE_PLAY_FREEHINT_POPUP_SHOW in FireBasePageName,
	/// where the value ends in _show instead of _watch, _collect or _close.
	/// </summary>
	public const string EVENT_PLAY_FREEHINT_FIRSTGUIDE_WATCH = "Play_freehint_firstguide_watch";

	public const string EVENT_PLAY_FREEHINT_FIRSTGUIDE_CLOSE = "Play_freehint_firstguide_close";

	public const string EVENT_PLAY_FREEHINT_POPUP_COLLECT = "Play_freehint_popup_collect";

	public const string EVENT_PLAY_FREEHINT_POPUP_CLOSE = "Play_freehint_popup_close";

	public const string EVENT_PLAY_HEAD_COINS = "Play_head_coins";

	public const string EVENT_PLAY_HEAD_HOWTOPLAY = "Play_head_howtoplay";

	/// <summary>
	/// The Play_luckspin_ values match the prefix of PAGE_PLAY_LUCKSPIN_SHOW and
	/// PAGE_PLAY_LUCKSPIN_COINSPOPUP_SHOW. They are distinct from the Luckyspin_ and
	/// Finish_luckyspin_ values further down, which spell the word differently.
	/// </summary>
	public const string EVENT_PLAY_LUCKSPIN_CLICK = "Play_luckspin_click";

	public const string EVENT_PLAY_LUCKSPIN_TAPTOSTOP = "Play_luckspin_taptostop";

	public const string EVENT_PLAY_LUCKSPIN_HINT_CLAIM = "Play_luckspin_hint_claim";

	public const string EVENT_PLAY_LUCKSPIN_ADHINT_CLAIM = "Play_luckspin_adhint_claim";

	public const string EVENT_PLAY_LUCKSPIN_COINSPOPUP_BTN_CLICK = "Play_luckspin_coinspopup_btn_click";

	public const string EVENT_PLAY_LUCKSPIN_COINSPOPUP_CLOSE = "Play_luckspin_coinspopup_close";

	public const string EVENT_PLAY_LUCKSPIN_CLOSE = "Play_luckspin_close";

	public const string EVENT_PLAY_FREE_BOOM_CLOSE = "Play_free_boom_close";

	public const string EVENT_PLAY_FREE_BOOM_NOTHXS = "Play_free_boom_nothxs";

	public const string EVENT_PLAY_FREE_BOOM_YES = "Play_free_boom_yes";

	public const string EVENT_FINISH_CONTINUE = "Finish_continue";

	public const string EVENT_FINISH_HEAD_COIN = "Finish_head_coin";

	public const string EVENT_FINISH_DOUBLE_CLICK = "Finish_double_click";

	public const string EVENT_FINISH_LUCKYSPIN_CLICK = "Finish_luckyspin_click";

	public const string EVENT_FINISH_LUCKYBOX_CLICK = "Finish_luckybox_click";

	public const string EVENT_FINISH_OBJECTUPGRADE_BTN_CLICK = "Finish_objectupgrade_btn_click";

	public const string EVENT_FINISH_OBJECTUPGRADE_NO_THXS = "Finish_objectupgrade_no_thxs";

	public const string EVENT_FINISH_OBJECTUPGRADE_CLOSE = "Finish_objectupgrade_close";

	public const string EVENT_LUCKYSPIN_SPINAGAIN = "Luckyspin_spinagain";

	public const string EVENT_LUCKYSPIN_CLOSE = "Luckyspin_close";

	public const string EVENT_LUCKYSPIN_OK = "Luckyspin_ok";

	public const string EVENT_FINISH_ALL_LEVEL_RECOMM_SHOW = "Finish_all_level_recomm_show";

	public const string EVENT_FINISH_ALL_LEVEL_RECOMM_CLICK = "Finish_all_level_recomm_click";

	/// <summary>
	/// The capital R is part of the stored text, while the Finish_all_level_recomm_ pair above is
	/// all lowercase.
	/// </summary>
	public const string EVENT_FINISH_RECOMM_SHOW = "Finish_Recomm_show";

	public const string EVENT_FINISH_RECOMM_CLICK = "Finish_Recomm_click";

	public const string EVENT_FINISH_INTERSTITIAL_AD_SHOW = "Finish_interstitial_ad_show";
}
