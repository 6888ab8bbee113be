/*
 * Builds the home screen from saved game data: level number, diamond count, a finished or
 * unfinished background with the matching escape tools and items, button listeners, a looping
 * play-button animation, music and one-off dialogs. Initialize wires all of this, and Dispose
 * removes the listeners and kills the looping sequence, so the two must be paired. Button handlers
 * either move to another scene or stack a dialog, and most of them also send analytics events.
 * Quitting or pausing the app records the current status.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomeController : SceneBaseController<SceneContext>
{
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button settingsButton;
    [SerializeField]
    private Button shopButton;
    [SerializeField]
    private Button challengeButton;
    [SerializeField]
    private Text dayText;
    [SerializeField]
    private Text coinText;
    [SerializeField]
    private Tool[] escapeTools;
    [SerializeField]
    private Item[] escapeItems;
    [SerializeField]
    private Image playStar;
    [SerializeField]
    private Image normalBg;
    [SerializeField]
    private Image finishBg;
    [SerializeField]
    private Image topPanelBg;
    [SerializeField]
    private Button levelListButton;
    [SerializeField]
    private SignInReward signInReward;

    private float topPanelHeight;
    private float bottomPanelHeight;
    /// <summary>
    /// Keeps the endlessly looping sequence built in ShowPlayButtonAnim so Dispose can kill it;
    /// otherwise it would keep animating after the scene is gone.
    /// </summary>
    private Sequence playButtonSq;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        dayText.text = GameData.CurrentLevel.ToString();
        coinText.text = CurrencyManager.DiamondCount.ToString();

        bool isCompleted = GameData.IsEscaped;
        // When the escape is finished, the finish background replaces the normal one and the top
        // panel is made transparent at once (a fade to 0 over 0 seconds). Escape tools and items
        // are only updated in the other branch.
        if (isCompleted)
        {
            normalBg.gameObject.SetActive(false);
            finishBg.gameObject.SetActive(true);
            topPanelBg.DOFade(0, 0);
        }
        else
        {
            normalBg.gameObject.SetActive(true);
            finishBg.gameObject.SetActive(false);
            DisPlayEscapeObjects();
        }

        // UnRegisterUIEvents in Dispose removes these listeners, so a repeated Initialize/Dispose
        // cycle does not stack handlers.
        RegisterUIEvents();

        ShowPlayButtonAnim();
        GuideManager.TriggerGuide();

        if (GameOptions.Instance.IsBgMusicOn)
        {
            SoundHelper.StartWordBackground();
        }
        else
        {
            SoundHelper.StopBackgound();
        }

        // The flag is set as soon as the 200-coin dialog is shown, not when the coins are claimed,
        // so a later Initialize with the same Reg state will not show it again.
        if (!Reg.isWelcomRewardClaimed)
        {
            if (Reg.PlatformAPI.IsShowWelcomReward())
            {
                FreeCoinsClamDialogContext info = new FreeCoinsClamDialogContext();
                info.coins = 200;
                info.type = FreeCoinsType.Welcomback;
                DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, info, DialogShowOption.STACK);

                Reg.isWelcomRewardClaimed = true;
            }
        }

        Reg.PlatformAPI.RequestNotificationOnLevelStart(GameData.MaxPassedLevel);

        // With the sign-in test on, the reward panel is always shown, but the land reward dialog
        // is skipped on the first launch.
        if (ConfigController.IsSignInTest() && !UserStrategy.IsFirstLaunch())
        {
            DialogManager.ShowLandRewardDialog();
        }

        if (ConfigController.IsSignInTest())
        {
            signInReward.gameObject.SetActive(true);
            signInReward.Init();
        }
    }

    public override void Dispose()
    {
        UnRegisterUIEvents();
        // Called even when the sign-in test is off and the panel was never initialized.
        signInReward.Dispose();
        playButtonSq.Kill();
        base.Dispose();
    }

    void Start()
    {
        MonoSingleton<ApplicationStart>.Instance.TryCheck();
    }

    private void RegisterUIEvents()
    {
        playButton.onClick.AddListener(OnPlayClicked);
        challengeButton.onClick.AddListener(OnChallengeClicked);
        settingsButton.onClick.AddListener(OnSettingClicked);
        shopButton.onClick.AddListener(OnShopClicked);

        // The level list button may be absent from the scene. Unity's overloaded comparison also
        // treats a destroyed button as null.
        if (null != levelListButton)
        {
            levelListButton.onClick.AddListener(OnLevelListClicked);
        }
    }

    private void UnRegisterUIEvents()
    {
        // RemoveAllListeners clears every listener added at runtime, including any added by other
        // scripts, but not those set in the inspector.
        playButton.onClick.RemoveAllListeners();
        challengeButton.onClick.RemoveAllListeners();
        settingsButton.onClick.RemoveAllListeners();
        shopButton.onClick.RemoveAllListeners();

        if (null != levelListButton)
        {
            levelListButton.onClick.RemoveAllListeners();
        }
    }

    private void DisPlayEscapeObjects()
    {
        // The tool shown is the one for the next level to play: for example, with 7 levels passed
        // it uses level 8's tool id. Every other tool is hidden.
        int curToolId = ObjectManager.GetToolId(GameData.MaxPassedLevel + 1);
        if (!CollectionHelper.IsNullOrEmpty(escapeTools))
        {
            foreach (var tool in escapeTools)
            {
                tool.gameObject.SetActive(curToolId == tool.Id);
            }
        }

        if (!CollectionHelper.IsNullOrEmpty(escapeItems))
        {
            foreach (var item in escapeItems)
            {
                // An item stays visible only if ObjectManager.CurrentItems holds an entry with the
                // same Id.
                item.gameObject.SetActive(ObjectManager.CurrentItems.Exists(x => x.Id == item.Id));
            }
        }

    }

    void OnPlayClicked()
    {
        SoundHelper.Button();
        // Both entry buttons are disabled so a second tap cannot start the scene transition again.
        // They are not re-enabled here because the scene is being left.
        playButton.interactable = false;
        challengeButton.interactable = false;
        SceneNavigator.GoGame(TransitionType.Flash);

        Reg.PlatformAPI.ReportEvent("home_page", "click_play", string.Empty);
        UserBehaviorUtil.TrackUserBehavior(ModuleUbhType.home, ActionUbhType.click_play);
        FirebaseAnalyticsUtil.recordUserBehavior("Home_start");
        Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_complete_registration");
    }

    void OnChallengeClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ChallengeEntranceDialog, new DialogContext(ModuleUbhType.home), DialogShowOption.STACK);
    }

    void OnSettingClicked()
    {
        SoundHelper.DialogAppear();

        DialogContext context = new DialogContext(ModuleUbhType.home);
        DialogManager.ShowDialog(DialogType.SettingsDialog, context, DialogShowOption.STACK);

        Reg.PlatformAPI.ReportEvent("home_page", "click_setting", string.Empty);
        UserBehaviorUtil.TrackUserBehavior(ModuleUbhType.home, ActionUbhType.click_setting);
        FirebaseAnalyticsUtil.recordUserBehavior("Home_head_setting");
    }

    void OnShopClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Home_head_coins");
        SoundHelper.DialogAppear();

        DialogContext context = new DialogContext(ModuleUbhType.home);
        DialogManager.ShowDialog(DialogType.ShopDialog, context, DialogShowOption.STACK);

        Reg.PlatformAPI.ReportEvent("home_page", "click_shop", string.Empty);
        UserBehaviorUtil.TrackUserBehavior(ModuleUbhType.home, ActionUbhType.click_shop);
    }

    void OnLevelListClicked()
    {
        SoundHelper.Button();
        SceneNavigator.ShowTransation(null, TransitionType.Blind);

        // The first argument is true once the current level has reached the level count, for
        // example level 50 of 50.
        LevelListDialogContext context = new LevelListDialogContext(GameData.CurrentLevel >= GameData.GetLevelsCount(), ModuleUbhType.home);
        DialogManager.ShowDialog(DialogType.LevelListDialog, context, DialogShowOption.STACK);
    }

    /// <summary>
    /// The back key on home asks for confirmation through a quit dialog instead of leaving
    /// directly.
    /// </summary>
    protected override void GoBack()
    {
        SoundHelper.DialogAppear();

        DialogContext context = new DialogContext(ModuleUbhType.home);
        DialogManager.ShowDialog(DialogType.QuitGameDialog, context, DialogShowOption.STACK);

        UserBehaviorUtil.TrackUserBehavior(ModuleUbhType.home, ActionUbhType.back_key);
    }

    void ShowPlayButtonAnim()
    {
        // Each cycle waits 4 s. The button then grows to 1.1x in 0.3 s and settles back in 0.8 s.
        // At the same time the star scales to 1 and turns to 55 degrees after a 0.1 s delay, then
        // shrinks to 0 and turns to 80 degrees. One cycle lasts about 4 + 1.1 = 5.1 s, repeated
        // forever (-1 loops).
        var playScaleSq = DOTween.Sequence()
            .Append(playButton.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.InBack))
            .Append(playButton.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutBounce));

        var starScaleSq = DOTween.Sequence()
            .Append(playStar.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutSine).SetDelay(0.1f))
            .Join(playStar.transform.DORotate(new Vector3(0, 0, 55), 0.3f));
        var starFadeSq = DOTween.Sequence()
            .Append(playStar.transform.DOScale(new Vector3(0, 0, 1), 0.3f).SetEase(Ease.InSine))
            .Join(playStar.transform.DORotate(new Vector3(0, 0, 80), 0.3f));

        var starSq = DOTween.Sequence().Append(starScaleSq).Append(starFadeSq);

        var seq = DOTween.Sequence();
        seq.AppendInterval(4).Append(playScaleSq).Join(starSq).SetLoops(-1);
        playButtonSq = seq;
    }

    private void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
    }

    /// <summary>
    /// Only going into pause records the status; resuming records nothing.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
        }
    }
}
