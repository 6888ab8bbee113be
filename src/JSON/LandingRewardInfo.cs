/// <summary>
/// Reward entry of item type, count and index. A default instance is Coin, 0 and 0.
/// </summary>
public struct LandingRewardInfo
{
	public LandingRewardType ItemType;

	public int Count;

	public int Index;
}
