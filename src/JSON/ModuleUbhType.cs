/// <summary>
/// Module names for user-behavior tracking, each value equal to its constant's name.
/// </summary>
public static class ModuleUbhType
{
	public const string home = "home";

	public const string game = "game";

	public const string challenge = "challenge";
}
