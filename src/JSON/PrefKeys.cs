/// <summary>
/// Holds key strings as compile-time constants, one field per key. The key used is the value, which
/// can differ from the field name: LAST_CHALLENGE_WIN_TIME holds "last_challenge_time" and
/// PREF_KEY_SHOWN_NOTIFICATIN_GUIDE holds "show_notification_guide". Changing any value makes
/// lookups use a different key, so data saved under the old text is no longer found through that
/// field.
/// </summary>
public static class PrefKeys
{
	public const string CURRENT_LEVEL = "current_level";

	public const string SIDE_STORY_CURRENT_LEVEL = "side_story_current_level";

	public const string MAX_PASSED_LEVEL = "max_passed_level";

	public const string CHALLENGE_CURRENT_DAY = "challenge_current_day";

	public const string CHALLENGE_CURRENT_LEVEL = "challenge_current_level";

	/// <summary>
	/// The "_v10" suffix is part of the key, as "_v3" is on IS_CLEAR_LAST_VERSION_PROGRESS. Raising
	/// the suffix points the field at a fresh key and leaves the value stored under the old one
	/// unread.
	/// </summary>
	public const string IS_ALL_GUIDES_COMPLETED = "all_guides_completed_v10";

	public const string IS_ALL_CHALLENGE_GUIDES_COMPLETED = "all_challenge_guides_completed";

	public const string USER_COIN_COUNT = "user_coin_count";

	public const string USER_DIAMOND_COUNT = "user_diamond_count";

	public const string USER_FREE_BOMB_COUNT = "user_free_bomb_count";

	public const string IS_GUIDE_RATEUS = "is_guide_rateus";

	public const string PREF_KEY_IS_FIRST_PLAY = "is_first_play";

	public const string OPTIONS_BG_MUSIC_ON = "options_bg_muisc_on";

	public const string OPTIONS_BUTTON_SOUND_ON = "options_button_sound_on";

	public const string IS_CLEAR_LAST_VERSION_PROGRESS = "is_clear_progress_v3";

	public const string LAST_SHOW_INTERSTIAL_TIME = "last_show_interstial_time";

	public const string PREF_KEY_ESCAPED = "pref_key_escaped";

	/// <summary>
	/// The only value here that ends in an underscore. Appending an id, say 3, gives
	/// "is_premium_3".
	/// </summary>
	public const string IS_OBJECT_PREMIUM = "is_premium_";

	public const string BOOST_UNTIL_DAY = "boost_until_day";

	public const string LAST_SHOW_PROGRESS_LEVEL = "last_show_progress_level";

	public const string IS_CLUE_FREE_COIN_SHOW = "is_clue_free_coin_show";

	public const string IS_BOMB_GUIDE_SHOW = "is_bomb_guide_show";

	public const string IS_BOMB_ACT_GUIDE_SHOW = "is_bomb_act_guide_show";

	public const string IS_FROZEN_GUIDE_SHOWN = "is_frozen_guide_show";

	public const string USE_HINT_AND_BOMD_COUNT = "use_hint_and_bomd_count";

	public const string PREF_KEY_SHOWN_NOTIFICATIN_GUIDE = "show_notification_guide";

	public const string PREF_KEY_REQUEST_NOTIFICATION = "request_notification";

	public const string FEEDBACK_INPUT_NAME = "feedback_user_name";

	public const string FEEDBACK_INPUT_EMAIL = "feedback_user_email";

	public const string LAST_CHALLENGE_WIN_TIME = "last_challenge_time";

	public const string CHALLENGE_CONTINUOUS_WIN = "challenge_continuous_win";

	/// <summary>
	/// The only value in PascalCase. It equals its field name, unlike the other keys here.
	/// </summary>
	public const string PromptUnlockDialog = "PromptUnlockDialog";

	public const string LAUNCHER_KEYWORD = "launcher_keyword";

	public const string DAILY_CHALLENGE_GUIDE_DONE = "daily_challenge_guide_done";

	public const string SHOP_FREE_COIN = "shop_free_coin";

	public const string LANDING_REWARD_DATE_TIME = "landing_reward_date_time";

	public const string LANDING_SHOW_DATE_TIME = "landing_show_date_time";

	public const string LANDING_REWARD_COUNT = "landing_reward_count";

	public const string LANDING_ENTITY_REWARD_COUNT = "landing_entity_reward_count";

	public const string IS_ENTER_MAIL = "is_enter_mail";

	public const string LANDING_FOURTH_MAIL = "landing_fourth_mail";

	public const string IS_FIRST_OPEN_REWARD = "is_first_open_reward";

	public const string ALREADY_LANDING_COUNT = "already_landing_count";

	public const string IS_CLICK_LANDING_DROP_BUTTON = "is_click_landing_drop_button";
}
