/// <summary>
/// Wraps AndroidAdBridge for interstitial ads and gates every call on the platform API's ad-free
/// status. For ad-free users, load and show return without calling the bridge, and both loaded
/// checks report false. Placement holds the level-clear interstitial view id.
/// </summary>
public class AppInterstialAd
{
    public static class Placement
    {
        public const int LevelClearInterstial = 2;
    }

    public static void LoadAd(int viewId)
    {
        if (Reg.PlatformAPI.IsAdFreeUser())
        {
            return;
        }
        AndroidAdBridge.Instance.LoadAd(viewId);
    }

    public static void ShowAd(int viewId)
    {
        if (Reg.PlatformAPI.IsAdFreeUser())
        {
            return;
        }
        AndroidAdBridge.Instance.ShowAd(viewId);
    }
    public static bool isAdLoaded(int viewId)
    {
        if (Reg.PlatformAPI.IsAdFreeUser())
        {
            return false;
        }
        return AndroidAdBridge.Instance.IsAdLoaded(viewId);
    }
    public static bool isAdLoadedWhenShow(int viewId)
    {
        if (Reg.PlatformAPI.IsAdFreeUser())
        {
            return false;
        }
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(viewId);
    }
}
