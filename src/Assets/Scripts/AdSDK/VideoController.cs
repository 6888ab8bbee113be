/// <summary>
/// Maps string source names to the AppHintRewardAd placements and turns ad callbacks into app
/// events. Setup, called from AndroidAdBridge.Awake, gives six placements loaded, rewarded, closed
/// and clicked handlers. Each handler dispatches the matching AppEventType through
/// Reg.EventDispatcher. The lucky-spin-notify and welcome-back placements get no handlers, and no
/// failure handler is set. TryLookVideo checks whether a source's video is ready and, if so, shows
/// its ad.
/// </summary>
public class VideoController
{
	public static VideoController Instance 
	{
		get;private set;
	}

	/// <summary>
	/// The single instance is created when the class is first used.
	/// </summary>
	static VideoController()
	{
		Instance = new VideoController();
	}

	public VideoController()
	{
	}

	public const string freehint = "free_coins";
	public const string levelClear = "level_clear";
	public const string chapterClear = "chapter_clear";
	public const string luckyspin = "lucky_spin";
	public const string shopad = "shopad";
    public const string objectUpgrade = "objectupgrade";
    public const string luckySpinNotify = "lucky_spin_notify";
    public const string welback = "welback";
    
	public void Setup()
	{
		Init(AppHintRewardAd.FreeHint, AppEventType.FreeHintLoaded, AppEventType.FreeHintRewarded, AppEventType.FreeHintClosed, AppEventType.FreeHintClicked);
		Init(AppHintRewardAd.LevelClear, AppEventType.LevelClearLoaded, AppEventType.LevelClearRewarded, AppEventType.LevelClearClosed, AppEventType.LevelClearClicked);
		Init(AppHintRewardAd.ChapterClear, AppEventType.ChapterClearLoaded, AppEventType.ChapterClearRewarded, AppEventType.ChapterClearClosed, AppEventType.ChapterClearClicked);
		Init(AppHintRewardAd.LuckySpin, AppEventType.LuckySpinLoaded, AppEventType.LuckySpinRewarded, AppEventType.LuckySpinClosed, AppEventType.LuckySpinClicked);
		Init(AppHintRewardAd.ShopAd, AppEventType.ShopAdLoaded, AppEventType.ShopAdRewarded, AppEventType.ShopAdClosed, AppEventType.ShopAdClicked);
        Init(AppHintRewardAd.ObjectUpgrade, AppEventType.ObjectUpgradeLoaded, AppEventType.ObjectUpgradeRewarded, AppEventType.ObjectUpgradeClosed, AppEventType.ObjectUpgradeClicked);
	}

	/// <summary>
	/// Returns true only when it asked to show. An unknown source or a video that is not ready
	/// returns false without showing.
	/// </summary>
	public bool TryLookVideo(string source)
	{
        bool ret = false;
        if (IsLoaded(source))
        {
            ret = true;
            GetVideoInstance(source).ShowAd();
        }
		return ret;
	}

	public bool IsLoaded(string source)
	{
		bool isLoaded = false;
        AppHintRewardAd ad = GetVideoInstance(source);
        if (ad != null)
		{
            // Uses the placement's show-time loaded check rather than its IsLoaded.
            isLoaded = ad.IsLoadedWhenShow();
		}
		return isLoaded;
	}

	/// <summary>
	/// Unknown source strings map to null, which IsLoaded treats as not loaded.
	/// </summary>
	AppHintRewardAd GetVideoInstance(string source){
		switch (source) {
		case freehint:
			return AppHintRewardAd.FreeHint;
		case levelClear:
			return AppHintRewardAd.LevelClear;
		case chapterClear:
			return AppHintRewardAd.ChapterClear;
		case luckyspin:
			return AppHintRewardAd.LuckySpin;
		case shopad:
			return AppHintRewardAd.ShopAd;
		case objectUpgrade:
			return AppHintRewardAd.ObjectUpgrade;
		case luckySpinNotify:
			return AppHintRewardAd.LuckySpinNotifyAd;
        case welback:
            return AppHintRewardAd.WelBack;
		default:
			return null;
		}
	}

	void OnDestroy()
	{
		Destroy(AppHintRewardAd.FreeHint);
		Destroy(AppHintRewardAd.LevelClear);
		Destroy(AppHintRewardAd.ChapterClear);
		Destroy(AppHintRewardAd.LuckySpin);
		Destroy(AppHintRewardAd.ShopAd);
		Destroy(AppHintRewardAd.ObjectUpgrade);
		Destroy(AppHintRewardAd.LuckySpinNotifyAd);
        Destroy(AppHintRewardAd.WelBack);
	}

	/// <summary>
	/// Each lambda captures its own event type, so every placement dispatches its own events.
	/// </summary>
	void Init(AppHintRewardAd ad, AppEventType video_loaded,AppEventType video_rewarded,
		AppEventType video_closed, AppEventType video_clicked)
	{
		ad.OnVideoLoaded = () =>
        {
            Reg.EventDispatcher.DispatchEvent(video_loaded);
        };
		ad.OnVideoRewarded = () =>
        {
            Reg.EventDispatcher.DispatchEvent(video_rewarded);
        };
		ad.OnVideoClosed = () =>
        {
            Reg.EventDispatcher.DispatchEvent(video_closed);
        };
		ad.OnVideoClicked = () =>
		{
			Reg.EventDispatcher.DispatchEvent(video_clicked);
		};
	}

	/// <summary>
	/// Clears the four handlers that Init sets. The bridge forwarders stay registered and simply
	/// find null.
	/// </summary>
	void Destroy(AppHintRewardAd ad)
	{
		ad.OnVideoLoaded = null;
		ad.OnVideoRewarded = null;
		ad.OnVideoClosed = null;
		ad.OnVideoClicked = null;
	}
}
