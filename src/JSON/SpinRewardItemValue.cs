/// <summary>
/// Spin reward entry of kind, integer value and float chance. Its default kind is CoinPack.
/// </summary>
public struct SpinRewardItemValue
{
	public SpinRewardItemType itemType;

	public int itemValue;

	public float chance;
}
