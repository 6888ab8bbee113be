/*
 * Runs the end-of-level screen: it shows the diamond reward, the previous and current level
 * numbers, a continue button and an optional rewarded-video button whose reward kind is picked per
 * level. Initialize reads the dialog context, works out the reward, sets up the views and
 * subscribes to ad events, and DoOpenAction then plays the timed open sequence that brings the
 * buttons in. Ad load, reward and close events reach the LevelClear and ChapterClear handlers,
 * which pass them on to AdLoaded, AdRewarded and AdClosed. Across these calls, isAdRewarded
 * decides whether closing the video grants the reward, and isAdButtonClicked decides whether
 * continuing may show an interstitial. WillClose removes the button listeners and event
 * subscriptions and destroys any floating video ad. LevelListDialogContext carries a final-level
 * flag for another dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelClearDialog : DialogBase<LevelClearDialogContext>
{
    [SerializeField]
    private Button nextLevelButton;
    [SerializeField]
    private Button shopButton;
    [SerializeField]
    private Text nextLevelText;
    [SerializeField]
    private Text rewardText;

    [SerializeField]
    private Text todayText;

    [SerializeField]
    private Text lastdayText;
    [Header("Video ad")]
    [SerializeField]
    public Button watchVideoBtn;
    [SerializeField]
    public Image videoImage;
    [SerializeField]
    public Image watchVideoLoading;
    [SerializeField]
    public Text coinText;
    [SerializeField]
    public Image coinImageInVideoBtn;
    [SerializeField]
    private Text reminderTextInVideoBtn;
    [SerializeField]
    private GameObject flashShadow;

    [SerializeField]
    private GameObject luckySpinContainer;
    [SerializeField]
    private LuckySpinButton luckySpin;
    [SerializeField]
    private Sprite boxIcon;

    [SerializeField]
    protected ParticleSystem videoImageParticle;

    [SerializeField]
    protected Text boostText;
    [Header("Float Video ad")]
    [SerializeField]
    public GameObject[] floatVideoAdPositions;
    /// <summary>
    /// Amount passed to the diamond animation when the dialog opens; Initialize sets it equal to
    /// diamondCount.
    /// </summary>
    private int willAddDiamonds = 0;
    private int diamondCount = 1;
    private int currentLevelOrder;
    private int preGetGoodsLevel;
    private int nextGetGoodsLevel;
    /// <summary>
    /// Set by AdRewarded; AdClosed grants the reward only when it is true, AdLoaded ignores loads
    /// once it is true, and DoOpenAction skips binding WatchAdAnim.
    /// </summary>
    private bool isAdRewarded = false;
    /// <summary>
    /// Once the video button has been pressed, OnNextButtonClicked no longer tries an interstitial.
    /// </summary>
    private bool isAdButtonClicked = false;
    private bool isShowAdBtn = false;
    private bool isDoProgressAnim = true;
    /// <summary>
    /// Keeps the WatchAdAnim listeners from being added twice.
    /// </summary>
    private bool isWatchAdAnimBinded = false;
    private bool isChapterEnd;
    private bool isLoaded;
    /// <summary>
    /// Endless pulse loop on the video button; OnWatchAdClicked kills it and sets it to null when a
    /// video starts.
    /// </summary>
    private Sequence watchVideo;
    private ICollectable preCollectableObject;
    private ICollectable nextCollectableObject;
    private bool isLastLevel;
    /// <summary>
    /// Allows the in-house ad to be shown once per dialog, whether from the timer or from the
    /// continue button.
    /// </summary>
    private bool isInHouseAdShown = false;
    /// <summary>
    /// Default only; SetViewStatus always overwrites it before the video button is laid out.
    /// </summary>
    private GiftType mCurGiftType = GiftType.Coin_25;
    public override DialogType DialogType
    {
        get { return DialogType.LevelClearDialog; }
    }
    /// <summary>
    /// The order of steps matters: level order, isChapterEnd and diamondCount must be set before
    /// SetViewStatus, because it uses them for the reward text, the ad placement and the gift type.
    /// </summary>
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        currentLevelOrder = dialogContext.LevelOrder;
        isChapterEnd = UserStrategy.IsChapterEnd(currentLevelOrder);
        isLastLevel = dialogContext.IsLastLevel;
        ObjectManager.GetRangeObjects(currentLevelOrder, out preCollectableObject, out nextCollectableObject);

        diamondCount = UserStrategy.GetRewardDiamondsByLevel(currentLevelOrder);
        willAddDiamonds = diamondCount;

        SetViewStatus();
        RegEvents();
        InitializeGoods();

        Reg.EventDispatcher.DispatchEvent (AppEventType.LevelClearDialogStartShow);

        FirebaseAnalyticsUtil.recordUserBehavior ("Finish_show");

        //ID labels
        lastdayText.text = currentLevelOrder - 1 > 0 ? (currentLevelOrder - 1).ToString() : string.Empty;
        // With lastdayText set just above, level order 1 gives an empty previous label and "1",
        // order 5 gives "4" and "5", and order 0 or below leaves both labels empty.
        todayText.text = currentLevelOrder > 0 ? (currentLevelOrder).ToString() : string.Empty;
    }
    void SetViewStatus()
    {
        int bootstUntilDay = CPlayerPrefs.GetInt("boost_until_day", 0);
        // The boost label shows while the stored day is at least the current level order; a stored
        // value of 10 shows it on level 10 and hides it on level 11, and the default 0 hides it
        // for every positive level.
        bool hasBoost = bootstUntilDay >= currentLevelOrder;
        boostText.gameObject.SetActive(hasBoost);

        rewardText.text = "+" + diamondCount;
        rewardText.gameObject.SetActive(true);

        // Every chapter end shows the ad button, whatever the strategy says for that level.
        isShowAdBtn = UserStrategy.ShouldShowLevelClearAd(currentLevelOrder) || isChapterEnd;
        // Checks the chapter-clear placement on chapter ends and the level-clear placement
        // otherwise; OnWatchAdClicked checks the same placement again at click time.
        isLoaded = isChapterEnd ? AppHintRewardAd.ChapterClear.IsLoadedWhenShow() : AppHintRewardAd.LevelClear.IsLoadedWhenShow();
        if (isChapterEnd)
        {
            mCurGiftType = GiftType.DoubleCoins;
        }
        else
        {
            mCurGiftType = GiftManager.Instance.GetWinpageGiftType();
        }

        if (isShowAdBtn)
        {
            watchVideoBtn.gameObject.SetActive(true);
            // When no video is ready, the button stays visible but disabled, with the loading
            // image; AdLoaded enables it later.
            watchVideoBtn.interactable = isLoaded;
            watchVideoLoading.gameObject.SetActive(!isLoaded);
            videoImage.gameObject.SetActive(isLoaded);

            Reg.PlatformAPI.ReportEvent("level_clear", "show_adbtn", mCurGiftType.ToString());
            Reg.PlatformAPI.ReportEvent("level_clear", "adbtn_fill", mCurGiftType.ToString());
        }
        else
        {
            watchVideoBtn.gameObject.SetActive(false);
        }
        SetVideoButtonType();

        // These listeners are removed in RemoveAllButtonHandlers when the dialog closes.
        nextLevelButton.onClick.AddListener(OnNextButtonClicked);
        watchVideoBtn.onClick.AddListener(OnWatchAdClicked);

        shopButton.onClick.AddListener(OnShopClicked);


        //最后一关则显示的文案不同
        if (isLastLevel)
        {
            nextLevelText.text = "ALL LEVELS CLEARED";
            nextLevelButton.gameObject.SetActive(true);
        }
        else
        {
            nextLevelText.text = "CONTINUE";

        }

		ShowAdsIfNeeded ();
    }

    /// <summary>
    /// Finds the unlock levels of the collectables on either side of this level; if this level
    /// unlocks the next collectable (for example, it unlocks at 12 and this is level 12), the
    /// progress animation is turned off. With no next collectable, both levels are 0.
    /// </summary>
    void InitializeGoods()
    {
        if (nextCollectableObject != null)
        {
            preGetGoodsLevel = preCollectableObject != null ? preCollectableObject.GetUnlockLevel() : 0;
            nextGetGoodsLevel = nextCollectableObject.GetUnlockLevel();
            if (currentLevelOrder == nextGetGoodsLevel)
            {
                isDoProgressAnim = false;
            }
        }
        else
        {
            preGetGoodsLevel = nextGetGoodsLevel = 0;
        }
    }

    /// <summary>
    /// Lays out the video button for the chosen gift type; gift types without a case here leave the
    /// layout unchanged.
    /// </summary>
    void SetVideoButtonType()
    {

        var coinImageRecTrans = coinImageInVideoBtn.GetComponent<RectTransform>();
        switch (mCurGiftType)
        {
            case GiftType.SpinReward:
                if (luckySpin)
                {
                    luckySpin.SetLoop(true);
                }
                reminderTextInVideoBtn.text = "SPIN";
                coinImageInVideoBtn.gameObject.SetActive(false);
                coinText.gameObject.SetActive(false);
                luckySpinContainer.SetActive(true);
                break;
            case GiftType.SpinReward_Box:
                if (luckySpin)
                {
                    luckySpin.SetLoop(true);
                }
                reminderTextInVideoBtn.text = "OPEN";
                luckySpinContainer.SetActive(false);
                coinText.gameObject.SetActive(false);
                coinImageInVideoBtn.sprite = boxIcon;
                // The box icon is drawn at 172 by 171 and raised to y 40, while coin gifts use 130
                // by 130 at y 72.
                coinImageRecTrans.sizeDelta = new Vector2(172f, 171);
                coinImageRecTrans.anchoredPosition = new Vector2(coinImageRecTrans.anchoredPosition.x, 40f);
                break;
            case GiftType.Coin_25:
            case GiftType.DoubleCoins:
                coinImageInVideoBtn.gameObject.SetActive(true);
                coinText.gameObject.SetActive(true);
                luckySpinContainer.SetActive(false);
                var coinTextRecTrans = coinText.GetComponent<RectTransform>();
                coinTextRecTrans.anchoredPosition = new Vector2(0f, coinTextRecTrans.anchoredPosition.y);
                // On a chapter end the button offers double the level reward, so a diamondCount of
                // 5 shows "+10"; otherwise it shows the strategy's level-clear reward count.
                coinText.text = "+" + (isChapterEnd ? diamondCount * 2 : UserStrategy.GetLevelClearRewardCount());
                reminderTextInVideoBtn.text = "CLAIM";
                coinImageRecTrans.sizeDelta = new Vector2(130f, 130);
                coinImageRecTrans.anchoredPosition = new Vector2(coinImageRecTrans.anchoredPosition.x, 72f);
                break;
        }

    }

    /// <summary>
    /// Spin gifts stack the spin reward dialog; coin gifts start their placement's video, and only
    /// if that video is already loaded.
    /// </summary>
    void OnGiftGot()
    {
        switch (mCurGiftType)
        {
            case GiftType.SpinReward:
            case GiftType.SpinReward_Box:
                DialogManager.ShowDialog(DialogType.SpinRewardDialog, null, DialogShowOption.STACK);
                break;
            case GiftType.Coin_25:
                if (AppHintRewardAd.LevelClear.IsLoadedWhenShow())
                {
                    VideoController.Instance.TryLookVideo("level_clear");
                }
                break;
            case GiftType.DoubleCoins:
                if (AppHintRewardAd.ChapterClear.IsLoadedWhenShow())
                {
                    VideoController.Instance.TryLookVideo("chapter_clear");
                }
                break;
        }
    }


    /// <summary>
    /// Removes every subscription made in RegEvents and DoOpenAction, then sends the end-show event
    /// that pairs with the start-show event sent in Initialize.
    /// </summary>
    protected override void WillClose()
    {
        RemoveAllButtonHandlers();

        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearLoaded, "WatchAdAnim", this, false);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearLoaded, "OnLevelClearLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearRewarded, "OnLevelClearRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearClosed, "OnLevelClearClosed", this, false);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChapterClearLoaded, "WatchAdAnim", this, false);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChapterClearLoaded, "OnChapterClearLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChapterClearRewarded, "OnChapterClearRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChapterClearClosed, "OnChapterClearClosed", this, false);

        base.WillClose();
        Reg.EventDispatcher.DispatchEvent (AppEventType.LevelClearDialogEndShow);
        if(dialogContext != null && dialogContext.FloatVideoAd != null)
        {
            dialogContext.FloatVideoAd.Destroy();
        }
    }

    public override void OnEscapeClose()
    {
        base.OnEscapeClose();

        // The back key leaves the result screen and goes to the home scene with a flash
        // transition.
        SceneNavigator.GoHome(false, TransitionType.Flash, null);
    }

    /// <summary>
    /// Handlers are given as method-name strings, so renaming a handler means updating these
    /// strings and the matching removals in WillClose and AdClosed.
    /// </summary>
    void RegEvents()
    {
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearLoaded, "OnLevelClearLoaded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearRewarded, "OnLevelClearRewarded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearClosed, "OnLevelClearClosed", this, false);

        Reg.EventDispatcher.AddEventListener(AppEventType.ChapterClearLoaded, "OnChapterClearLoaded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ChapterClearRewarded, "OnChapterClearRewarded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ChapterClearClosed, "OnChapterClearClosed", this, false);
    }

    void RemoveAllButtonHandlers()
    {
        nextLevelButton.onClick.RemoveAllListeners();
        shopButton.onClick.RemoveAllListeners();
        watchVideoBtn.onClick.RemoveAllListeners();
    }


    protected override void DoOpenAction()
    {
        // The continue button starts scaled to zero and fully transparent, so it stays hidden
        // until buttonSeq brings it in.
        nextLevelButton.transform.localScale = Vector2.zero;
        var nextLevelButtonCanvasGroup = nextLevelButton.GetComponent<CanvasGroup>();
        nextLevelButtonCanvasGroup.alpha = 0;

        base.DoOpenAction();

        // The callback starts the diamond animation, the reward text fades in over 0.25 s, and a 1
        // s pause follows. After that comes a further pause of 0.1 s per diamond (5 diamonds add
        // 0.5 s), and then the text fades out over 0.3 s.
        tweener = DOTween.Sequence();
        tweener.AppendCallback(() =>
        {
            PlayAddDiamondsAnim(willAddDiamonds,
            ()=>
            {
                if(rewardText!=null)
                    rewardText.rectTransform.DOScale(1.0f,0.25f);
            });
        });
        tweener.Append(rewardText.transform.GetComponent<CanvasGroup>().DOFade(1.0f, 0.25f));
        tweener.AppendInterval(1);

        //做关卡数+1动画
        int number = currentLevelOrder - 1;
        // Joined to the 1 s pause, so it runs over the first 0.6 s of that pause rather than
        // adding time.
        tweener.Join(DOTween.To(() => number, x => number = x, currentLevelOrder, 0.6f));
        tweener.AppendInterval(willAddDiamonds * 0.1f);

        //下面的文字消失
        rewardText.rectTransform.DOScale(1.0f, 0.25f);
        tweener.Append(rewardText.transform.GetComponent<CanvasGroup>().DOFade(0.0f, 0.3f));


        // buttonSeq starts at once and runs alongside the reward sequence, not after it.
        var buttonSeq = DOTween.Sequence();

        if (isShowAdBtn)
        {
            // With a video ready, the pulse starts, the particle plays 0.5 s later, and the
            // continue button appears about 1.5 s after opening.
            if (isLoaded)
            {
                buttonSeq.AppendCallback(() =>
                {
                    watchVideo = DOTween.Sequence();
                    watchVideo.AppendInterval(0.5f);
                    watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
                    watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.0f, 0.2f));
                    watchVideo.AppendInterval(0.1f);
                    watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
                    watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.0f, 0.2f));
                    watchVideo.AppendInterval(0.1f);
                    watchVideo.SetLoops(-1);
                });
                buttonSeq.AppendInterval(0.5f);
                buttonSeq.AppendCallback(() =>
                {
                    videoImageParticle.gameObject.SetActive(true);
                    videoImageParticle.Play();
                });
                buttonSeq.AppendInterval(1f);
            }
            else if (!isAdRewarded && !isWatchAdAnimBinded)
            {
                // No video yet, so the pulse waits for a load event; isWatchAdAnimBinded stops
                // repeat opens from subscribing twice.
                isWatchAdAnimBinded = true;
                Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearLoaded, "WatchAdAnim", this, false);
                Reg.EventDispatcher.AddEventListener(AppEventType.ChapterClearLoaded, "WatchAdAnim", this, false);
            }

            buttonSeq.Append(nextLevelButton.transform.DOScale(1.0f, 0.3f));
            buttonSeq.Join(nextLevelButtonCanvasGroup.DOFade(1, 0.5f));

        }
        else
        {
            // Without an ad button, the continue button appears after a 0.5 s delay and scales in
            // over 0.5 s.
            buttonSeq.AppendInterval(0.5f);
            buttonSeq.Append(nextLevelButton.transform.DOScale(1.0f, 0.5f));
            buttonSeq.Join(nextLevelButtonCanvasGroup.DOFade(1, 0.5f));
        }
    }

    protected override void DoCloseAction()
    {
        DidClose();
    }


    /// <summary>
    /// Same pulse and particle as the loaded branch of DoOpenAction; it kills any existing pulse
    /// first so that repeated load events do not stack loops.
    /// </summary>
    void WatchAdAnim(AppEvent data)
    {
        var seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            watchVideo.Kill();
            watchVideo = DOTween.Sequence();
            watchVideo.AppendInterval(0.5f);
            watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
            watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.0f, 0.2f));
            watchVideo.AppendInterval(0.1f);

            watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
            watchVideo.Append(watchVideoBtn.gameObject.transform.DOScale(1.0f, 0.2f));
            watchVideo.AppendInterval(0.1f);
            watchVideo.SetLoops(-1);
        });
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            videoImageParticle.gameObject.SetActive(true);
            videoImageParticle.Play();
        });
        seq.AppendInterval(1f);
    }

    void OnClaimGoodsClicked()
    {
        SceneNavigator.GoHome(false, TransitionType.None, null);
    }

    void OnShopClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_head_coin");
        SoundHelper.Button();
        var shopContext = new DialogContext("levelClearDialog");
        DialogManager.ShowDialog(DialogType.ShopDialog, shopContext, DialogShowOption.STACK);

        Reg.PlatformAPI.ReportEvent("level_clear", "click_shop", GameData.CurrentLevel.ToString());
        UserBehaviorUtil.TrackUserBehavior("level_clear", "click_shop", GameData.GetLevelName(currentLevelOrder));
    }

    /// <summary>
    /// An in-house ad, if it can be shown, takes the first press and the dialog stays open; because
    /// that ad is shown only once, the next press continues. The analytics call at the end runs in
    /// both cases.
    /// </summary>
    void OnNextButtonClicked()
    {
        SoundHelper.Button();

        bool isShowingInHouseAd = ShowInHouseAd();
        if (!isShowingInHouseAd)
        {
            Close();

            if (!isAdButtonClicked)
            {
                TryShowInterstialAd();
            }
            Reg.EventDispatcher.DispatchEvent(AppEventType.NextLevelClick);
            Reg.PlatformAPI.ReportEvent("level_clear", "click_next", isChapterEnd.ToString());

            // Level order 7 with level id 42 gives "L007_042".
            var levelIdString = string.Format("L{0:D3}_{1:D3}", currentLevelOrder, GameData.GetLevelInfoByOrder(currentLevelOrder).Id);
            UserBehaviorUtil.TrackUserBehavior("level_clear", "next_level", levelIdString);
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_continue");
    }

    /// <summary>
    /// Checks the load state again at click time, because it may have changed since the dialog
    /// opened. It clears isAdRewarded before the video so that only this video's reward event can
    /// set it, and the click is reported even when no video is ready.
    /// </summary>
    void OnWatchAdClicked()
    {
        isAdButtonClicked = true;

        isLoaded = isChapterEnd ? AppHintRewardAd.ChapterClear.IsLoadedWhenShow() : AppHintRewardAd.LevelClear.IsLoadedWhenShow();

        if (isLoaded)
        {
            isAdRewarded = false;
            watchVideoBtn.interactable = false;
            watchVideo.Kill();
            watchVideo = null;
            VideoController.Instance.TryLookVideo(isChapterEnd ? "chapter_clear" : "level_clear");
            string Event_key = string.Empty;
            if (mCurGiftType == GiftType.SpinReward)
            {
                Event_key = "Finish_luckyspin_click";
            }
            else if (mCurGiftType == GiftType.SpinReward_Box)
            {
                Event_key = "Finish_luckybox_click";
            }
            else
            {
                Event_key = "Finish_double_click";
            }
            FirebaseAnalyticsUtil.recordUserBehavior(Event_key);
        }
        Reg.PlatformAPI.ReportEvent("level_clear", "click_adbtn", mCurGiftType.ToString());
        UserBehaviorUtil.TrackUserBehavior("level_clear", "watch_video", GameData.GetLevelName(currentLevelOrder));
    }

    /// <summary>
    /// Both load events are subscribed, and each one acts only for its own placement, chosen by
    /// isChapterEnd.
    /// </summary>
    void OnLevelClearLoaded(AppEvent data)
    {
        if (!isChapterEnd)
        {
            AdLoaded();
        }
    }

    /// <summary>
    /// Reward handlers do not check isChapterEnd; each one also records its own app event.
    /// </summary>
    void OnLevelClearRewarded(AppEvent data)
    {
        AdRewarded();

        Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_tutorial_completion");
    }

    void OnLevelClearClosed(AppEvent data)
    {
        AdClosed();
    }

    void OnChapterClearLoaded(AppEvent data)
    {
        if (isChapterEnd)
        {
            AdLoaded();
        }
    }

    void OnChapterClearRewarded(AppEvent data)
    {
        AdRewarded();

        Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_add_to_wishlist");
    }

    void OnChapterClearClosed(AppEvent data)
    {
        AdClosed();
    }

    /// <summary>
    /// Ignored after a reward, so a late load cannot bring the hidden button back.
    /// </summary>
    void AdLoaded()
    {
        if (!isAdRewarded)
        {
            watchVideoBtn.gameObject.SetActive(true);
            watchVideoBtn.interactable = true;
            watchVideoLoading.gameObject.SetActive(false);
            videoImage.gameObject.SetActive(true);
        }
    }

    void AdRewarded()
    {
        isAdRewarded = true;
        HideAdButton();
        Reg.PlatformAPI.ReportEvent("level_clear", "ad_rewarded", mCurGiftType.ToString());

        FirebaseAnalyticsUtil.SendEvent("reward_clk", "");
    }

    /// <summary>
    /// Closing the video grants something only if the reward event came first; closing early leaves
    /// the dialog as it is.
    /// </summary>
    void AdClosed()
    {
        if (!isAdRewarded)
        {
            return;
        }

        HideAdButton();

        if (watchVideoBtn == null)
        {
            return;
        }
        var from = dialogContext.From;
        if (isChapterEnd)
        {
            // Double reward, then an automatic continue after 0.35 s per base diamond, so 4
            // diamonds give 1.4 s. Invoke finds the method by name.
            PlayAddDiamondsAnim(diamondCount * 2);
            //如果章节结束
            Invoke("OnNextButtonClicked", diamondCount * 0.35f);
        }
        else
        {
            // Spin and box gifts open the spin reward dialog and do not continue automatically.
            if (mCurGiftType != GiftType.Coin_25)
            {
                DialogManager.ShowDialog(DialogType.SpinRewardDialog, null, DialogShowOption.STACK);
            }
            else
            {
                PlayAddDiamondsAnim(UserStrategy.GetLevelClearRewardCount());
                // Continues automatically after 0.1 s per rewarded coin, so 20 coins give 2 s.
                Invoke("OnNextButtonClicked", UserStrategy.GetLevelClearRewardCount() * 0.1f);
            }
        }

        // Stops later level-clear ad events from running these handlers again after the reward is
        // granted.
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearLoaded, "OnLevelClearLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearRewarded, "OnLevelClearRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearClosed, "OnLevelClearClosed", this, false);
    }

    void HideAdButton()
    {
        if (watchVideoBtn != null)
        {
            watchVideoBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Forwards to AddDiamondsDialog; the callback, if given, is handed over with the amount.
    /// </summary>
    void PlayAddDiamondsAnim(int diamonds,DG.Tweening.TweenCallback callback = null)//是否添加回调
    {
        AddDiamondsDialog.AddDiamonds(diamonds, callback);
    }

    /// <summary>
    /// Skipped whenever the video button was offered for this level. An eligible level with no
    /// interstitial ready starts a load instead, and a shown interstitial records its show time.
    /// </summary>
    void TryShowInterstialAd()
    {
        if (isShowAdBtn)
        {
            return;
        }

        if (UserStrategy.ShouldShowInterstialAd(currentLevelOrder))
        {
            if (AppInterstialAd.isAdLoadedWhenShow(AppInterstialAd.Placement.LevelClearInterstial))
            {
                AppInterstialAd.ShowAd(AppInterstialAd.Placement.LevelClearInterstial);
                CPlayerPrefs.RecordInterstialShowTime();
                Reg.PlatformAPI.ReportEvent("level_clear", "inters_show", isChapterEnd.ToString());

                UserBehaviorUtil.TrackUserBehavior("level_clear", "intertitial_show", GameData.GetLevelName(currentLevelOrder));
                FirebaseAnalyticsUtil.recordUserBehavior("Finish_interstitial_ad_show");
            }
            else
            {
                AppInterstialAd.LoadAd(AppInterstialAd.Placement.LevelClearInterstial);
            }
        }
    }
    public void DiaryAniCallBack()
    {
    }
    /// <summary>
    /// The floating video ad shows at once, and the in-house ad is tried 3 s later.
    /// </summary>
    private void ShowAdsIfNeeded()
    {
        ShowFloatVideoAd();

        Timer.Schedule(
            time: 3,
            func: () =>
            {
                ShowInHouseAd();
            },
            bindObj: this);
    }
    /// <summary>
    /// Returns true only when it actually shows the ad, which OnNextButtonClicked uses to decide
    /// whether to close.
    /// </summary>
    private bool ShowInHouseAd()
    {
        if (isInHouseAdShown)
        {
            return false;
        }
        if (dialogContext != null && dialogContext.InHouseAdLargeImg != null &&
            dialogContext.InHouseAdLargeImg.IsLoaded())
        {
            InHouseAdDialog.ShowAd(dialogContext.InHouseAdLargeImg);
            isInHouseAdShown = true;
            return true;
        }

        return false;
    }

    private void ShowFloatVideoAd()
    {
        if(dialogContext != null && dialogContext.FloatVideoAd != null)
        {
                // Places the ad at one of the configured positions, chosen at random.
                dialogContext.FloatVideoAd.ShowAtRandomPosition(floatVideoAdPositions);
        }
    }
}
/// <summary>
/// Holds a final-level flag that only the constructor sets, and forwards the optional source to the
/// base context.
/// </summary>
public class LevelListDialogContext : DialogContext
{
    public LevelListDialogContext(bool isFinalLevel, string from = null)
        : base(from)
    {
        IsFinalLevel = isFinalLevel;
    }
    public bool IsFinalLevel { get; private set; }
}
