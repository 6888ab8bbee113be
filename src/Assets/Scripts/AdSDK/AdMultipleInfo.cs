/// <summary>
/// Up to this level, an interstitial is shown on the levels that are a multiple of times.
/// </summary>
public class AdMultipleInfo
{
    public int level;
    public int times;
}
