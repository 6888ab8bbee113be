/*
 * Shows the daily sign-in reward for one day of a seven-day cycle and grants it once. Initialize
 * looks up that day's reward, fills the grid with six regular items plus a separately placed
 * day-seven item, stores when the dialog was shown and reports the show. The close button, the
 * receive button and the escape key all lead to OnReceiveClicked. It grants diamonds or free
 * bombs, advances the stored sign-in day and closes after 2.6 s. A bomb reward first plays a gift
 * shake that turns into a bomb icon under a rotating light.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LandingRewardDialogContext : DialogContext
{
    /// <summary>
    /// landingCount is the 1-based sign-in day; it defaults to 1.
    /// </summary>
    public LandingRewardDialogContext(DateTime currentTime, int landingCount = 1, MessageTracking from = null) : base(from)
    {
        CurrentTime = currentTime;
        LandingCount = landingCount;
    }

    public DateTime CurrentTime { get; private set; }

    public int LandingCount { get; private set; }
}

public class LandingRewardDialog : DialogBase<LandingRewardDialogContext>
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button receiveButton;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private LandingRewardItem itemPrefab;

    [SerializeField]
    private LandingRewardItem sevenItemPrefab;

    [SerializeField]
    private GameObject target;

    [SerializeField]
    private Image flyDiamondsImage;

    [SerializeField]
    private Image giftImage;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private Image lightImage;

    [SerializeField]
    private Image mask;

    [SerializeField]
    private Sprite gift;

    [SerializeField]
    private Sprite sevenGift;

    [SerializeField]
    private Sprite bomb;

    private List<LandingRewardItem> itemList = new List<LandingRewardItem>();
    private DateTime currentDateTime = new DateTime();
    /// <summary>
    /// Set on the first claim, so later clicks or escape presses grant nothing more.
    /// </summary>
    private bool isClaimed;
    private int landingCount;
    private LandingRewardInfo info;
    private Sequence bombTweener;
    private Sequence rotateTweener;

    public override DialogType DialogType
    {
        get { return DialogType.LandingRewardDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        currentDateTime = dialogContext.CurrentTime;
        landingCount = dialogContext.LandingCount;
        // Day 1 reads element 0, so landingCount must lie between 1 and the list's length.
        info = LandingRewardManager.GetAllLandingRewardInfos()[landingCount - 1];
        // Builds days 1 to 6 from the regular prefab. Each Init call gets the same reward info and
        // current day, plus its own day number.
        for (int i = 1; i < 7; i++)
        {
            LandingRewardItem item = Instantiate<LandingRewardItem>(itemPrefab, scrollRect.content);
            item.Init(info, i, landingCount);
            itemList.Add(item);
        }

        GridLayoutGroup grid = scrollRect.content.GetComponent<GridLayoutGroup>();
        float spaceY = grid.spacing.y;
        float cellSizeY = grid.cellSize.y;
        LandingRewardItem itemSeven = Instantiate<LandingRewardItem>(sevenItemPrefab, scrollRect.content);
        itemSeven.Init(info, 7, landingCount);
        // The day-seven item is placed by hand at y = -(spacing + cell height / 2). With a spacing
        // of 20 and cells 200 high, it sits at y -120.
        itemSeven.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(spaceY + cellSizeY / 2));
        closeButton.onClick.AddListener(OnReceiveClicked);
        receiveButton.onClick.AddListener(OnReceiveClicked);
        // Records the real show time with DateTime.Now, while a claim stores the context's
        // CurrentTime instead.
        CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
        CPlayerPrefs.Save();
        Reg.PlatformAPI.ReportRealTimeEvent("sign_in", "show", landingCount.ToString());
        FirebaseAnalyticsUtil.recordUserBehavior("sign_in_show_" + landingCount);
    }

    protected override void WillClose()
    {
        base.WillClose();
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
        if (bombTweener != null)
        {
            bombTweener.Kill();
            bombTweener = null;
        }
        if (rotateTweener != null)
        {
            rotateTweener.Kill();
            rotateTweener = null;
        }
        closeButton.onClick.RemoveAllListeners();
        receiveButton.onClick.RemoveAllListeners();
    }

    private void OnReceiveClicked()
    {
        if (isClaimed)
        {
            return;
        }
        isClaimed = true;
        if (info.ItemType == LandingRewardType.Coin)
        {
            AddDiamondsDialog.AddDiamonds(info.Count, null);
        }
        else
        {
            CurrencyManager.AddFreeBomb(info.Count);
            AddBombAnim();
        }
        int count = 0;
        // Day 7 or later wraps the next day back to 1; otherwise the next day is one more, so day
        // 3 stores 4.
        if (landingCount >= 7)
        {
            count = 1;
            if (ConfigController.IsSignInTest())
            {
                // Under the sign-in test, the entity reward counter goes up by one on each claim
                // made on day 7 or later, and is read as 1 when it is not yet stored.
                int entityRewardCount = CPlayerPrefs.GetInt("landing_entity_reward_count", 1);
                entityRewardCount += 1;
                CPlayerPrefs.SetInt("landing_entity_reward_count", entityRewardCount);
            }
        }
        else
        {
            count = landingCount + 1;
        }
        CPlayerPrefs.SetInt("landing_reward_count", count);
        CPlayerPrefs.SetDateTime("landing_reward_date_time", currentDateTime);
        CPlayerPrefs.SetBool("is_click_landing_drop_button", false);
        CPlayerPrefs.Save();
        Reg.EventDispatcher.DispatchEvent(AppEventType.ChangeSignInProgress);
        // Only the receive button loses its listeners. The close button stays wired, but the
        // isClaimed guard stops it.
        receiveButton.onClick.RemoveAllListeners();
        // The 2.6 s delay lets the bomb swap at 0.9 s and part of the light rotation play before
        // the dialog closes.
        Timer.Schedule(2.6f, () =>
        {
            Close();
        }, this);
        Reg.PlatformAPI.ReportRealTimeEvent("sign_in", "reward", landingCount.ToString());
        FirebaseAnalyticsUtil.recordUserBehavior("sign_in_reward_" + landingCount);
    }

    private void AddBombAnim()
    {
        Vector3 size = new Vector3(260f, 260f, 260f);
        giftImage.gameObject.SetActive(true);
        if(landingCount == 7)
        {
            giftImage.sprite = sevenGift;
        }
        else
        {
            giftImage.sprite = gift;
        }
        mask.gameObject.SetActive(true);
        viewRectTransform.gameObject.SetActive(false);
        // The shakes are set to last 800 and 900 s, but the callback at 0.9 s kills them.
        // bombTweener holds only that callback and acts as a timer.
        tweener = DOTween.Sequence();
        tweener.Append(giftImage.transform.DOShakePosition(800, 2f, 10, 90, false, true));
        tweener.Join(giftImage.transform.DOShakeRotation(900, 11f, 10, 90));
        bombTweener = DOTween.Sequence();
        bombTweener.InsertCallback(0.9f, () =>
        {
            tweener.Kill();
            tweener = null;
            // Resets the rotation left by the shake and shows the count, for example "+ 5" when
            // info.Count is 5.
            giftImage.sprite = bomb;
            giftImage.transform.rotation = Quaternion.Euler(Vector3.zero);
            giftImage.rectTransform.sizeDelta = size;
            countText.gameObject.SetActive(true);
            countText.text = string.Format("+ {0}",info.Count);
            RotateAnim();
        });
    }

    private void RotateAnim()
    {
        lightImage.gameObject.SetActive(true);
        rotateTweener = DOTween.Sequence();
        // Two linear 1.8 s legs turn the light to -180° and then -360° about z, 3.6 s in total,
        // played once.
        rotateTweener.Append(lightImage.transform.DORotate(new Vector3(0f, 0f, -180f), 1.8f, RotateMode.Fast).SetEase(Ease.Linear));
        rotateTweener.Append(lightImage.transform.DORotate(new Vector3(0f, 0f, -360f), 1.8f, RotateMode.Fast).SetEase(Ease.Linear));
    }

    public override void OnEscapeClose()
    {
        // Escape claims the reward instead of leaving without it.
        OnReceiveClicked();
    }
}
