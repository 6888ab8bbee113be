/// <summary>
/// Holds page-event strings as compile-time constants, one field per value, mostly in lowercase
/// snake case. Some values differ from their field names: EVENT_QUIT_GAME holds "quit",
/// EVENT_NEW_IDEA holds "newidea", and EVENT_CLUE_TIP, EVENT_YELLOW_TIP, EVENT_GREEN_TIP and
/// EVENT_WHOLE_RULE_TIP add a "done_" prefix. Callers pass on the value text, not the field name.
/// </summary>
public static class PageEventName
{
	public const string EVENT_PLAY = "play";

	public const string EVENT_CLICK_PENGUIN = "click_penguin";

	public const string EVENT_CARD_LIST = "card_list";

	public const string EVENT_TRAVEL = "travel";

	public const string EVENT_TRAVEL_BACK = "travel_back";

	public const string EVENT_SETTING = "setting";

	public const string EVENT_PAUSE = "pause";

	public const string EVENT_COIN_SHOP = "coin_shop";

	public const string EVENT_HOW_TO_PLAY = "how_to_play";

	public const string EVENT_FREE_HINT = "free_hint";

	public const string EVENT_LUCK_SPIN = "luck_spin";

	public const string EVENT_USE_HINT = "use_hint";

	public const string EVENT_SHUFFLE = "shuffle";

	public const string EVENT_BACK_KEY = "back_key";

	public const string EVENT_BACK_SPACE = "back_space";

	public const string EVENT_TAP_CLUE = "tap_clue";

	public const string EVENT_TAP_TO_STOP = "tap_to_stop";

	public const string EVENT_CLAIM = "claim";

	public const string EVENT_BACK_HOME = "back_home";

	public const string EVENT_FEEDBACK = "feedback";

	public const string EVENT_NEW_IDEA = "newidea";

	/// <summary>
	/// EVENT_PLAY holds "play" and this field holds "play_on", so a prefix check on "play" would
	/// match both.
	/// </summary>
	public const string EVENT_PLAY_ON = "play_on";

	public const string EVENT_WATCH_VIDEO = "watch_video";

	public const string EVENT_NO_THXS = "no_thxs";

	public const string EVENT_CONTINUE = "continue";

	public const string EVENT_NEXT_LEVEL = "next_level";

	public const string EVENT_INTERTITIAL_SHOW = "intertitial_show";

	public const string EVENT_RATE = "rate";

	public const string EVENT_SUBMIT = "submit";

	/// <summary>
	/// On and off are separate values, music_on and music_off, and sound_on and sound_off, rather
	/// than one name with a flag.
	/// </summary>
	public const string EVENT_MUSIC_ON = "music_on";

	public const string EVENT_MUSIC_OFF = "music_off";

	public const string EVENT_SOUND_ON = "sound_on";

	public const string EVENT_SOUND_OFF = "sound_off";

	public const string EVENT_QUIT_GAME = "quit";

	public const string EVENT_CONTACT = "contact";

	public const string EVENT_SHARE = "share";

	public const string EVENT_RATE_US = "rate_us";

	public const string EVENT_GIFT_CODE = "gift_code";

	public const string EVENT_CLOSE = "close";

	public const string EVENT_CLUE_TIP = "done_clue_tip";

	public const string EVENT_YELLOW_TIP = "done_yellow_tip";

	public const string EVENT_GREEN_TIP = "done_green_tip";

	public const string EVENT_WHOLE_RULE_TIP = "done_whole_rule_tip";

	public const string EVENT_LIKE = "like";

	public const string EVENT_DISLIKE = "dislike";
}
