/// <summary>
/// Shop pack record. The constructor always sets Type to Price and leaves NoAds false, and HasExtra
/// holds only when Extra is above zero.
/// </summary>
public class SkuInfo
{
	public string Sku;

	public int index;

	public float Price;

	public int Diamonds;

	public float Extra;

	public bool NoAds;

	public SkuType Type;

	public bool HasExtra
	{
		get { return Extra > 0; }
	}

	public bool HasResult { get; set; }

	public SkuInfo(int index, string sku, float price, int diamonds, float extra)
	{
		this.index = index;
		Sku = sku;
		Price = price;
		Diamonds = diamonds;
		Extra = extra;
		Type = SkuType.Price;
	}
}
