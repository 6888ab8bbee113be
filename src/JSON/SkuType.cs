/// <summary>
/// Invalid is 0, so an unset SkuType reads as Invalid.
/// </summary>
public enum SkuType
{
	Invalid,
	RemoveAds,
	Price
}
