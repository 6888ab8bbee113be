using System.Collections.Generic;

public static class SkuManager
{
    // The diamond packs of the shop: 120 diamonds a dollar, more for the bigger packs.
    private static readonly List<SkuInfo> skuInfos = new List<SkuInfo>
    {
        new SkuInfo(1, "coin_1", 0.99f, 120, 0f),
        new SkuInfo(2, "coin_3", 2.99f, 396, 0.1f),
        new SkuInfo(3, "coin_5", 4.99f, 720, 0.2f),
        new SkuInfo(4, "coin_10", 9.99f, 1560, 0.3f),
        new SkuInfo(5, "coin_20", 19.99f, 3360, 0.4f),
        new SkuInfo(6, "coin_50", 49.99f, 9000, 0.5f),
    };

    public static List<SkuInfo> GetAllSkuInfos()
    {
        return skuInfos;
    }
}
