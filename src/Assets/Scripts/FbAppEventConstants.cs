/// <summary>
/// Maps in-game event names to standard Facebook mobile app event strings, so each game action is
/// logged under a predefined event name. The chosen standard name need not match the action; for
/// example, EVENT_USE_HINT is sent as fb_mobile_search.
/// </summary>
public class FbAppEventConstants 
{
    public const string EVENT_USE_HINT = "fb_mobile_search";
    public const string EVENT_USE_HINT_CONSUME = "fb_mobile_content_view";
    public const string EVENT_LEVEL_WIN_15 = "fb_mobile_add_payment_info";
    public const string EVENT_LEVEL_WIN_25 = "fb_mobile_rate";
    public const string EVENT_LEVEL_WIN_50 = "fb_mobile_level_achieved";
    public const string EVENT_LEVEL_WIN_100 = "fb_mobile_spent_credits";
    public const string EVENT_FREE_HINT = "fb_mobile_achievement_unlocked";
    public const string EVENT_DOUBLE_REWARD = "fb_mobile_add_to_wishlist";
    public const string EVENT_LEVEL_REWARD = "fb_mobile_tutorial_completion";
    public const string EVENT_AD_CLICKED = "fb_mobile_add_to_cart";
    public const string EVENT_AD_IMPRESSION = "fb_mobile_initiated_checkout";
    public const string EVENT_HOME_START = "fb_mobile_complete_registration";
}
