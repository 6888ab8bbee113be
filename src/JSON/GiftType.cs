/// <summary>
/// Seven values, with None first so that a default GiftType is None.
/// </summary>
public enum GiftType
{
	None,
	Coin_25,
	DoubleCoins,
	SpinReward,
	SpinReward_Box,
	EscapeObject,
	NoAd
}
