/// <summary>
/// Four DiamondPack values, then UseHint and WatchAdToHint, numbered 0 to 5.
/// </summary>
public enum LuckySpinResult
{
	DiamondPackA,
	DiamondPackB,
	DiamondPackC,
	DiamondPackD,
	UseHint,
	WatchAdToHint
}
