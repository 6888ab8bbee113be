/// <summary>
/// Holds page-name strings as compile-time constants, each ending in _show. The leading part of
/// each value matches event names in FireBaseEventName, so Play_luckspin_show sits beside
/// Play_luckspin_click and Play_luckspin_close.
/// </summary>
public static class FireBasePageName
{
	public const string PAGE_STORE_SHOW = "Store_show";

	public const string PAGE_PLAY_FREEHINT_FIRSTGUIDE_SHOW = "Play_freehint_firstguide_show";

	public const string PAGE_PLAY_FREEHINT_POPUP_SHOW = "Play_freehint_popup_show";

	public const string PAGE_PLAY_LUCKSPIN_SHOW = "Play_luckspin_show";

	public const string PAGE_PLAY_LUCKSPIN_COINSPOPUP_SHOW = "Play_luckspin_coinspopup_show";

	public const string PAGE_FINISH_SHOW = "Finish_show";

	public const string PAGE_PLAY_FREE_BOOM_SHOW = "Play_free_boom_show";

	public const string PAGE_FINISH_OBJECTUPGRADE_SHOW = "Finish_objectupgrade_show";
}
