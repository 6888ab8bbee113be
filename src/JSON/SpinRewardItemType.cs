/// <summary>
/// Five item kinds, from CoinPack at 0 to Empty at 4.
/// </summary>
public enum SpinRewardItemType
{
	CoinPack,
	EscapeObject,
	RemoveAds,
	Random,
	Empty
}
