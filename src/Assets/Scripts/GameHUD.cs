/*
 * Wires the in-game heads-up buttons to their handlers, decides which buttons are visible for the
 * current story and level, and runs the bomb fly-in animations. Initialize must run first: it
 * stores the story and page name that SetData, the click handlers and analytics read, and it
 * registers the listeners that Dispose removes. SetData then stores the level progress and
 * activates buttons, and StartAnimation shows or dismisses only the buttons that are active.
 * Handlers play sounds, open stacked dialogs or dispatch app events, and each report goes through
 * SendAnalytics.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using DG.Tweening;

public class GameHUD : MonoBehaviour {
    [SerializeField]
    private Button pauseButton;
    [SerializeField]
    private Button extraButton;
    [SerializeField]
    private Button feedbackButton;
    [SerializeField]
    private Button howToPlayButton;
    [SerializeField]
    private Button shuffleButton;
    [SerializeField]
    private Button hintButton;
    [SerializeField]
    private Button shopButton;
    [SerializeField]
    private Button bombButton;
    [SerializeField]
    private Text bombFree;
    [SerializeField]
    private Text bombCoin;
    [SerializeField]
    private Image bombIcon;
    [SerializeField]
    private Button luckySpinButton;
    [SerializeField]
    private Button freeCoinsButton;
    [SerializeField]
    private Button levelListButton;
    [SerializeField]  
    private Text missionText;
    [SerializeField]
    private Image topPanelCoinIconImage;
    [SerializeField]
    private Image topPanelBg;
    [SerializeField]
    private HintWarnAnimation hintWarnAnimation;

    /// <summary>
    /// Prefab that BombStarAnim instantiates under this HUD for the particle that flies to the bomb
    /// button.
    /// </summary>
    [SerializeField]
    private ParticleSystem BombAnimPrefab;

    public RectTransform navBarTransform;
    public RectTransform bottomTransform;

    /// <summary>
    /// Set by SetData and nulled by Dispose; the feedback and hint handlers read LevelOrder from
    /// it, so SetData must run before those buttons are used.
    /// </summary>
    private LevelProgressInfo levelProgressInfo;

    /// <summary>
    /// Each bomb animation method replaces this with a new sequence; Dispose kills whichever
    /// sequence it holds at that moment.
    /// </summary>
    private Sequence tweener;

    private Story currentStory;
    /// <summary>
    /// Derived from the story in Initialize and sent as the page key with every analytics report.
    /// </summary>
    string currentPageName;
    //添加开关时需要修改的地方：
    // 1.激活的按钮
    // 2.可用的面板
    public void Initialize(Story story) {
        currentPageName = PageName.GetPageNameByStory(story);
        currentStory = story;
        // Dispose removes this listener with the same arguments, so the two calls must stay in
        // step.
        Reg.EventDispatcher.AddEventListener(AppEventType.ExtraRewardCollected, "OnExtraRewardCollected", this, false);

        pauseButton.onClick.AddListener(OnPauseClicked);
        // The extra, feedback, how-to-play, level-list and free-coins buttons may be left
        // unassigned, so each one is null-checked; the other buttons are used without a check.
        if (null != extraButton) {
            extraButton.onClick.AddListener(OnExtraClicked);
        }
        if (null != feedbackButton) {
            feedbackButton.onClick.AddListener(OnFeedbackClicked);
        }
        if (null != howToPlayButton) {
            howToPlayButton.onClick.AddListener(OnHowToPlayClicked);
        }
        if (null != levelListButton) {
            levelListButton.onClick.AddListener(OnLevelListClicked);
        }
        shopButton.onClick.AddListener(OnShopClicked);
        shuffleButton.onClick.AddListener(OnShuffleClicked);
        hintButton.onClick.AddListener(OnHintClicked);
        luckySpinButton.onClick.AddListener(OnLuckySpinClicked);
        if (freeCoinsButton != null)
        {
            freeCoinsButton.onClick.AddListener(OnFreeCoinsClicked);
        }
        
        bombButton.onClick.AddListener(OnBombClicked);

        // In the stickman story, once GameData.IsEscaped is set, the top panel background is faded
        // to zero alpha at once (duration 0).
        if (Story.stickman == story && GameData.IsEscaped)
        {
            topPanelBg.DOFade(0, 0);
        }
    }
    /// <summary>
    /// Reverses Initialize. RemoveAllListeners clears every onClick listener on these buttons, not
    /// only the ones added here. levelProgressInfo is nulled, so SetData must run again before the
    /// HUD is reused.
    /// </summary>
    public void Dispose() {
        tweener?.Kill();
        tweener = null;
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ExtraRewardCollected, "OnExtraRewardCollected", this, false);
        pauseButton.onClick.RemoveAllListeners();
        if (null != extraButton) {
            extraButton.onClick.RemoveAllListeners();
        }
        if (null != feedbackButton) {
            feedbackButton.onClick.RemoveAllListeners();
        }
        if (null != howToPlayButton) {
            howToPlayButton.onClick.RemoveAllListeners();
        }
        if (null != levelListButton) {
            levelListButton.onClick.RemoveAllListeners();
        }
        shopButton.onClick.RemoveAllListeners();
        shuffleButton.onClick.RemoveAllListeners();
        hintButton.onClick.RemoveAllListeners();
        luckySpinButton.onClick.RemoveAllListeners();
        if (freeCoinsButton != null)
        {
            freeCoinsButton.onClick.RemoveAllListeners();
        }
        bombButton.onClick.RemoveAllListeners();
        levelProgressInfo = null;
    }

    public void SetData(LevelProgressInfo progressInfo) {
        levelProgressInfo = progressInfo;
        // 激活的按钮是由UserStrategy的关卡决定的
        int currentLevelOrder = levelProgressInfo.LevelOrder;
		
        if (null != missionText)
        {
            //计算均匀章节的关数
            if (currentStory == Story.uniform)
            {
                // Uniform levels are stored with an offset of 20000, so LevelOrder 20005 is shown
                // as "5".
                missionText.text = string.Format("{0}", currentLevelOrder - 20000);
            }
            else if (currentStory == Story.challenge)
            {
                // change  challenge followup level to Level 3
                missionText.text = string.Format("{0}/3", currentLevelOrder);
            }
            else
            {
                missionText.text =  string.Format("{0}", currentLevelOrder);
            }
        }
        // Challenge mode does not ask UserStrategy. Free coins show after level 1 of day 1 or on
        // any later day, the extra button is always hidden, and shuffle is hidden only on level 1
        // of day 1.
        if (currentStory != Story.challenge)
        {
            SetNormalButtons(currentLevelOrder);
        }
        else
        {
            if (null != freeCoinsButton)
            {
                freeCoinsButton.gameObject.SetActive(ChallengeGameData.CurrentLevel > 1 || ChallengeGameData.CurrentDay > 1);
            }

            if (null != extraButton)
            {
                extraButton.gameObject.SetActive(false);
            }

            if (ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
            {
                shuffleButton.gameObject.SetActive(false);
            }
            else
            {
                shuffleButton.gameObject.SetActive(true);
            }
        }
        // ==== boot: 这些按钮现在都没有了 ====
        hintButton.gameObject.SetActive(false);
        // Refreshes the bomb price labels from the current free bomb count.
        OnFreeBombUsed();


    }

	private void SetNormalButtons(int currentLevelOrder)
	{
        //关卡个位数小于等于2时,隐藏非引导按钮
        pauseButton.gameObject.SetActive(GuideManager.IsAllGuidesCompleted || currentLevelOrder >= 3);
        
        shuffleButton.gameObject.SetActive(UserStrategy.ShouldShowShuffleBtn(currentLevelOrder));
        if (null != extraButton)
        {
            // The extra button can only appear in the stickman story; CheckExtraWords then syncs
            // its reward animation to that state.
            extraButton.gameObject.SetActive(Story.stickman == currentStory && UserStrategy.ShouldExtraBtn(currentLevelOrder));
            CheckExtraWords();
        }
        if (null != feedbackButton)
        {
            // Feedback visibility uses the same UserStrategy rule as the how-to-play button.
            feedbackButton.gameObject.SetActive(UserStrategy.ShouldHowToPlayBtn(currentLevelOrder));
        }
        if (null != howToPlayButton)
        {
            howToPlayButton.gameObject.SetActive(UserStrategy.ShouldHowToPlayBtn(currentLevelOrder));
        }
        if (freeCoinsButton != null)
        { 
            // The uniform story always activates free coins, while the other stories ask
            // UserStrategy.
            if(currentStory == Story.uniform)
                freeCoinsButton.gameObject.SetActive(true);
            else
                freeCoinsButton.gameObject.SetActive(UserStrategy.ShouldShowFreeHintBtn(currentLevelOrder));
        }

        luckySpinButton.gameObject.SetActive(UserStrategy.ShouldShowLuckySpinBtn(currentLevelOrder));
        bombButton.gameObject.SetActive(UserStrategy.ShouldShowBombBtn(currentLevelOrder));
    }
	#region 处理点击一个词汇时，exta按钮上的扑克动画和右上角的提示
	/// <summary>
	/// Acts only while the extra button is active. It asks ExtraButtonAnim whether progress calls
	/// for the reward animation, then plays or stops it. It runs from SetNormalButtons and again on
	/// each ExtraRewardCollected event.
	/// </summary>
	private void CheckExtraWords() {
        if (extraButton.gameObject.activeSelf) {
            ExtraButtonAnim anim = extraButton.GetComponent<ExtraButtonAnim>();
            bool shouldPlayRewardAnim = anim.CheckProgress();
            if (shouldPlayRewardAnim) {
                anim.PlayCollectRewardAnim();
            }
            else {
                anim.StopCollectRewardAnim();
            }
        }
    }
	#endregion
    private void OnExtraRewardCollected(AppEvent evt) {
        CheckExtraWords();
    }

    /// <summary>
    /// Lucky spin is not animated here; ShowLuckySpinButton handles it. On enter, free coins go
    /// through ShowFreeCoinsButton, which shows the button only when the free-hint ad is loaded.
    /// The hint shake timer is reset on both enter and exit.
    /// </summary>
    public void StartAnimation(bool isEnter) {
        DoAnimWith(pauseButton.gameObject, isEnter);
        if (null != extraButton) {
            DoAnimWith(extraButton.gameObject, isEnter);
        }
        if (null != feedbackButton) {
            DoAnimWith(feedbackButton.gameObject, isEnter);
        }
        if (null != howToPlayButton) {
            DoAnimWith(howToPlayButton.gameObject, isEnter);
        }
        DoAnimWith(shuffleButton.gameObject, isEnter);
        DoAnimWith(hintButton.gameObject, isEnter);
        if (null != bombButton)
        {
            DoAnimWith(bombButton.gameObject, isEnter);
        }
        if (freeCoinsButton != null)
        {
            if (isEnter)
                ShowFreeCoinsButton();
            else
            {
                DoAnimWith(freeCoinsButton.gameObject, isEnter);
            }
        }
        ResetHintShakeAnim();
    }

    /// <summary>
    /// Inactive objects and objects without a MoveAnimation are skipped, so the visibility set in
    /// SetData decides what animates. The hint button, deactivated in SetData, never animates.
    /// </summary>
    private void DoAnimWith(GameObject go, bool isEnter) {
        if (go.activeSelf) {
            MoveAnimation anim = go.GetComponent<MoveAnimation>();
            if (null != anim) {
                if (isEnter) {
                    anim.Show();
                }
                else {
                    anim.Dismiss();
                }
            }
        }
    }

    private void OnPauseClicked() {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.PauseDialog, new DialogContext("main"), DialogShowOption.STACK);
    }

    private void OnExtraClicked() {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ExtraWordsDialog, new DialogContext("main"), DialogShowOption.STACK);
        SendAnalytics("clickextra");
    }

    private void OnFeedbackClicked() {
        SoundHelper.Button();
        // The dialog receives the current level order, which comes from SetData.
        DialogManager.ShowDialog(DialogType.PreferDialog, new PreferDialogContext(levelProgressInfo.LevelOrder, "main"), DialogShowOption.STACK);
        SendAnalytics("feedback");
        if (Story.stickman == currentStory)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_feedback");
        }
    }

    private void OnHowToPlayClicked()
    {
        SoundHelper.DialogAppear();
        DialogManager.ShowDialog(DialogType.HowToPlayDialog, new DialogContext("main"), DialogShowOption.STACK);
        SendAnalytics("howplay");

        if (Story.stickman == currentStory)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_head_howtoplay");
        }
    }
    private void OnLevelListClicked() {
        SoundHelper.Button();
        SceneNavigator.ShowTransation(null, TransitionType.Blind);
        // The flag is true once CurrentLevel has reached or passed the level count; for example,
        // level 50 of 50 gives true.
        var ctx = new LevelListDialogContext(GameData.CurrentLevel >= GameData.GetLevelsCount(), "main");
        DialogManager.ShowDialog(DialogType.LevelListDialog, ctx, DialogShowOption.STACK);
        SendAnalytics("level_list");
    }

    private void OnShopClicked() {
        SoundHelper.Button();
        DialogContext ctx = new DialogContext("main");
        DialogManager.ShowDialog(DialogType.ShopDialog, ctx, DialogShowOption.STACK);
        SendAnalytics("coin_shop");
        if (Story.stickman == currentStory)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_head_coins");
        }
    }

    private void OnShuffleClicked() {
        SoundHelper.Shuffle();
        Reg.EventDispatcher.DispatchEvent(AppEventType.ClickShuffle);
        SendAnalytics("shuffle");
    }

    private void OnHintClicked() {
        // Sends the hint button's world position with the event so the listener knows where the
        // hint starts.
        Reg.EventDispatcher.DispatchEvent(AppEventType.ClickHint, hintButton.transform.position);

        if (Story.stickman == currentStory)
        {
            // The event name carries this level's hint use count; for example, two uses give
            // "Play_hint_2".
            FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_" + UserBehaviour.Instance.GetUseHintCount(levelProgressInfo.LevelOrder, Story.stickman));
        }
    }

    private void OnFreeCoinsClicked()
    {
        SoundHelper.Button();

        // The side button is dismissed before the event is dispatched, so it is gone while the
        // free hint is handled.
        HideFreeCoinsButton();
        Reg.EventDispatcher.DispatchEvent(AppEventType.ClickFreeHint);

        SendAnalytics("freecoins_side", "click");
    }

    private void OnLuckySpinClicked()
    {
        SoundHelper.Button();

        HideLuckySpinButton();
        DialogManager.ShowDialog(DialogType.LuckySpinDialog, new DialogContext("main"), DialogShowOption.STACK);
        SendAnalytics("luckyspin", "click");

        if (Story.stickman == currentStory)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_click");
        }
    }
    private void OnBombClicked()
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.ClickBomb);
    }

    /// <summary>
    /// Reports each event twice. The platform API gets the event and param separately.
    /// UserBehaviorUtil gets them joined by an underscore, so "luckyspin" with "click" becomes
    /// "luckyspin_click", and "shuffle" with the default empty param becomes "shuffle_".
    /// </summary>
    private void SendAnalytics(string eventName, string param = "")
    {
        Reg.PlatformAPI.ReportEvent(currentPageName, eventName, param);

        bool isStickman = currentStory == Story.stickman;
        UserBehaviorUtil.TrackUserBehavior(currentPageName, eventName + "_" + param, isStickman);
    }

    public Vector3 GetHintButtonPosition(){
        return hintButton.transform.position;
    }
    public Vector3 GetBombButtonPosition() {
        return bombButton.transform.position;
    }

    public void ShowLuckySpinButton()
    {
        // Unlike the other buttons, this one is shown only here. A Timer owned by this HUD hides
        // it again after 8 time units, and that hide also sends a "hide" report.
        DoAnimWith(luckySpinButton.gameObject, true);
        Timer.Schedule(8, () =>
        {
            HideLuckySpinButton();
        }, this);
        SendAnalytics("luckyspin", "show");
    }

    public void HideLuckySpinButton()
    {
        DoAnimWith(luckySpinButton.gameObject, false);
        SendAnalytics("luckyspin", "hide");
    }

    public void HideFreeCoinsButton()
    {
        if (freeCoinsButton != null)
        {
            DoAnimWith(freeCoinsButton.gameObject, false);
            SendAnalytics("freecoins_side", "hide");
        }
        
    }

    public void ShowFreeCoinsButton()
    {
        if (freeCoinsButton == null)
            return;

        // If the ad is not loaded, the button keeps its current state and nothing is reported.
        if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
        {
            DoAnimWith(freeCoinsButton.gameObject, true);
            SendAnalytics("freecoins_side", "show");
            FirebaseAnalyticsUtil.recordUserBehavior(currentPageName + "_freehint_side_show");
        }
    }

    public void ResetHintShakeAnim()
    {
        hintWarnAnimation.ResetCurrentTime();
    }

    public Vector3 GetCoinImagePosition() {
        return topPanelCoinIconImage.transform.position;
    }

    public void OnFreeBombUsed() {
        // In free-bomb mode the labels are left untouched below level 13; level 12 returns here,
        // while level 13 goes on to update them.
        if( UserStrategy.IsFreeBoomMode() && GameData.CurrentLevel < 13) {
            return ; // 阶段1, 锤子永远免费 
        }
        int count = CurrencyManager.GetFreeBombCount();
        // A positive count shows the free label in place of the coin price; for example, 2 gives
        // "FREE(2)".
        if(count > 0 ) {
            bombFree.gameObject.SetActive(true);
            bombFree.text = string.Format("FREE({0})", count);
            bombCoin.gameObject.SetActive(false);
        } else {
            bombFree.gameObject.SetActive(false);
            bombCoin.gameObject.SetActive(true);
        }
    }

    public void HideBombAndHint()
    {
        // Only the bomb button is toggled; the hint button is not changed by this method or by
        // ShowBombAndHint.
        bombButton.gameObject.SetActive(false);
    }

    public void ShowBombAndHint()
    {
        bombButton.gameObject.SetActive(true);
    }

    //调节时添加
    public void SupplyBombAnim() {
        // Starts BombStarAnim after a delay of 1 through a Timer owned by this HUD.
        Timer.Schedule(1f, () => {
            BombStarAnim();
        }, this);
    }

    /// <summary>
    /// The particle starts at x = -width/2, y = 0 in HUD-local space and follows a curve to the
    /// bomb button. The bomb icon then pulses 1.2, 1, 1.2, 1. A free bomb is added and the labels
    /// are refreshed only after the whole sequence completes, so killing the tween early grants no
    /// bomb.
    /// </summary>
    public void BombStarAnim() {
        ParticleSystem bombStar = 
            Instantiate(BombAnimPrefab, transform);
        float width = Reg.ScreenSize.x;
        float height = Reg.ScreenSize.y;
        bombStar.transform.localPosition = new Vector3(-width / 2, 0, 0);
        Vector3 endPos = bombButton.transform.position;
        Vector3 middlePos = (bombStar.transform.position + endPos) / 2;
        // The control point is the midpoint raised by height/350 and shifted right by width/200,
        // which bends the path. A 1080×1920 screen size gives about 5.49 up and 5.4 right.
        Vector3 ctrlPos = middlePos + Vector3.up * (height / 350) + Vector3.right * (width / 200);
        Vector3[] points = new Vector3[] {
            bombStar.transform.position,
            ctrlPos,
            endPos,
        };
        // PathGenerator expands the three points into the point list that DOPath follows over 1
        // second with InSine easing.
        List<Vector3> drawPoints = PathGenerator.GetSmoothPoints(points, 20);
        tweener = DOTween.Sequence();
        tweener.Append(bombStar.transform.DOPath(drawPoints.ToArray(), 1f).SetEase(Ease.InSine));
        tweener.AppendCallback(() => {
            // The particle is destroyed as soon as it arrives, before the icon pulse starts.
            Destroy(bombStar.gameObject);
        });
        tweener.Append(bombIcon.transform.DOScale(1.2f, 0.15f));
        tweener.Append(bombIcon.transform.DOScale(1, 0.15f));
        tweener.Append(bombIcon.transform.DOScale(1.2f, 0.15f));
        tweener.Append(bombIcon.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
        tweener.OnComplete(()=> {
            CurrencyManager.AddFreeBomb(1);
            OnFreeBombUsed();
        });
       
    }

    /// <summary>
    /// A clone of the bomb icon moves to the target letter box in 0.4 and is then destroyed. No
    /// bomb count changes here.
    /// </summary>
    public void ReadyBombPatchAnim(LetterBox endBox) {
        Image bomb = 
            Instantiate(bombIcon, bombButton.transform);
        tweener = DOTween.Sequence();
        tweener.Append(bomb.transform.DOMove(endBox.transform.position, 0.4f));
        tweener.OnComplete(() => {
            Destroy(bomb.gameObject);
        });

    }

    /// <summary>
    /// A clone placed at the given world position flies to the bomb button over 1. On completion,
    /// BombButton.ForceAddBomb(1) runs before the clone is destroyed, so the count rises only when
    /// the flight finishes.
    /// </summary>
    public void AddBombAnim(Vector3 from) {
        Image bomb = 
            Instantiate(bombIcon, bombButton.transform);
        bomb.transform.position = from;
        tweener = DOTween.Sequence();
        tweener.Append(bomb.transform.DOMove(bombButton.transform.position, 1f));
        tweener.OnComplete(() => {
            // 添加功能
            bombButton.GetComponent<BombButton>().ForceAddBomb(1);
            Destroy(bomb.gameObject);
        });
    }

    public void ShowCollectExtraAnim(string word) {
        if (extraButton != null) {
            // Passes the collected word to ExtraButtonAnim with a null second argument; nothing
            // happens when no extra button is assigned.
            ExtraButtonAnim anim = extraButton.GetComponent<ExtraButtonAnim>();
            anim.PlayCollectWordAnim(word, null);
        }
    }
}
