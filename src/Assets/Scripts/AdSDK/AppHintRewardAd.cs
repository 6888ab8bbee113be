/*
 * Represents rewarded-video placements as eight fixed instances, each bound to one native view id.
 * RegisterAllAdCallbacks installs forwarders on the AndroidAdBridge that call this instance's
 * Action properties, which VideoController assigns. The forwarders read those properties only when
 * they fire, so handlers can be set or cleared after registration. Load, show and the loaded
 * queries pass the view id straight to the bridge.
 */
using System;

public class AppHintRewardAd
{
    /// <summary>
    /// View ids must differ per instance because the bridge keys its callbacks by id. Id 2 is used
    /// by the level-clear interstitial in AppInterstialAd.
    /// </summary>
    static AppHintRewardAd()
    {
        LevelClear = new AppHintRewardAd(1);
        FreeHint = new AppHintRewardAd(4);
        ChapterClear = new AppHintRewardAd(3);
        LuckySpin = new AppHintRewardAd(5);
        ShopAd = new AppHintRewardAd(6);
        ObjectUpgrade = new AppHintRewardAd(7);
        LuckySpinNotifyAd = new AppHintRewardAd(100);
        WelBack = new AppHintRewardAd(101);
    }

    private AppHintRewardAd(int viewId)
    {
        ViewId = viewId;
    }

    public static AppHintRewardAd LevelClear
    {
        get;
        private set;
    }

    public static AppHintRewardAd FreeHint
    {
        get;
        private set;
    }

    public static AppHintRewardAd ChapterClear
    {
        get;
        private set;
    }

    public static AppHintRewardAd LuckySpin
    {
        get;
        private set;
    }

    public static AppHintRewardAd ShopAd
    {
        get;
        private set;
    }

    public static AppHintRewardAd ObjectUpgrade
    {
        get;
        private set;
    }

    public static AppHintRewardAd LuckySpinNotifyAd
    {
        get;
        private set;
    }

    public static AppHintRewardAd WelBack
    {
        get;
        private set;
    }

    public Action OnVideoLoaded { get; set; }

    public Action OnVideoRewarded { get; set; }

    public Action OnVideoClosed { get; set; }

    public Action OnVideoClicked { get; set; }

    public Action OnVideoFailure { get; set; }

    private int ViewId { get; set; }

    /// <summary>
    /// Must run after the AndroidAdBridge dictionaries exist; AndroidAdBridge.Awake creates them
    /// before calling this.
    /// </summary>
    public static void RegisterAllAdCallbacks(AndroidAdBridge adBridge)
    {
        AppHintRewardAd[] list = new AppHintRewardAd[] {
            LevelClear, FreeHint, ChapterClear, LuckySpin, ShopAd, ObjectUpgrade, LuckySpinNotifyAd, WelBack
        };
        foreach(AppHintRewardAd api in list)
        {
            api.RegisterCallbacks(adBridge);
        }
    }

    void RegisterCallbacks(AndroidAdBridge adBridge)
    {

        adBridge.RegisterAdLoaded(ViewId, () =>
        {
            if (OnVideoLoaded != null)
            {
                OnVideoLoaded();
            }
        });

        adBridge.RegisterAdRewarded(ViewId, () =>
        {
            if (OnVideoRewarded != null)
            {
                OnVideoRewarded();
            }
        });

        // The app event is recorded only when a click handler is assigned.
        adBridge.RegisterAdClicked(ViewId, () =>
        {
            if (OnVideoClicked != null)
            {
                OnVideoClicked();
                Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_add_to_cart");
            }
        });

        adBridge.RegisterAdFailure(ViewId, () =>
        {
            if (OnVideoFailure != null)
            {
                OnVideoFailure();
            }
        });

        // After the close handler runs, the native side decides whether to preload the next video
        // for this view id.
        adBridge.RegisterAdClosed(ViewId, () =>
        {
            if (OnVideoClosed != null)
            {
                OnVideoClosed();
            }
            if (AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId))
            {
                adBridge.LoadAd(ViewId);
            }
        });
    }

    public void LoadAd()
    {
        AndroidAdBridge.Instance.LoadAd(ViewId);
    }

    public bool IsLoaded()
    {
        return AndroidAdBridge.Instance.IsAdLoaded(ViewId);
    }

    /// <summary>
    /// VideoController uses this show-time check before showing; IsLoaded asks a separate native
    /// method.
    /// </summary>
    public bool IsLoadedWhenShow()
    {
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(ViewId);
    }

    public void ShowAd()
    {
        AndroidAdBridge.Instance.ShowAd(ViewId);
    }
}
