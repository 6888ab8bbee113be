/// <summary>
/// Action names for user-behavior tracking, each value equal to its constant's name.
/// </summary>
public static class ActionUbhType
{
	public const string back_key = "back_key";

	public const string click_play = "click_play";

	public const string click_setting = "click_setting";

	public const string click_shop = "click_shop";
}
