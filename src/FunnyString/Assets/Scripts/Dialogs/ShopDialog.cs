/*
 * Builds the shop list inside a scroll view, parenting everything to the scroll content in this
 * order: a watch-ad row, one ShopItem per SKU from SkuManager, then a new-idea row. A remove-ads
 * group sits above the list and is hidden once the platform reports an ad-free user, with the
 * list's top padding changed to match; scroll changes reposition that group from the content
 * offset. App events drive the rest: payment success rechecks the ad-free state, payment failure
 * stacks a failure dialog, and a shop ad grants 60 diamonds on close only if it rewarded first.
 * WillClose removes every listener Initialize added.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private ScrollRect scrollRect;
	
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private ShopItem itemPrefab;

    [SerializeField]
    private ShopWatchAd watchAdPrefab;

    [SerializeField]
    private NewIdeaItem newIdeaItem;

    [SerializeField]
    private Text rewardDiamondsText;

    [SerializeField]
    private GameObject target;

    [SerializeField]
    private Image flyDiamondsImage;

    [SerializeField]
    protected RectTransform removeAdGroup;

    [SerializeField]
    protected Button RemoveAdButton;

    [SerializeField]
    protected VerticalLayoutGroup verticalLayoutGroup;

    private int rewardDiamonds;

    private List<ShopItem> shopItems;
    private ShopWatchAd shopWatchAdItem;
    private float gemShowTime = 0.05f;
    private float intervalTime = 0.05f;

    public override DialogType DialogType { get { return DialogType.ShopDialog; } }

    #region dialog_life_cycle

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        CheckShowNoAds();

        // The watch-ad row is created before the SKU rows, so it comes first among the content's
        // children.
        shopWatchAdItem = Instantiate(watchAdPrefab);
        shopWatchAdItem.gameObject.SetActive(true);
        shopWatchAdItem.transform.SetParent(scrollRect.content, false);

        if (!AppHintRewardAd.ShopAd.IsLoaded())
            AppHintRewardAd.ShopAd.LoadAd();

        // The button shows when an ad is ready or the free coin has not been claimed, since the
        // "shop_free_coin" flag defaults to false for a new player; otherwise it stays hidden
        // until OnShopAdLoaded shows it.
        bool adLoaded = AppHintRewardAd.ShopAd.IsLoadedWhenShow();
        bool freeCoinAvailable = !CPlayerPrefs.GetBool("shop_free_coin", false);
        if (adLoaded || freeCoinAvailable)
            shopWatchAdItem.SendMessage("ShowButton");
        else
            shopWatchAdItem.SendMessage("HideButton");

        shopItems = new List<ShopItem>();
        List<SkuInfo> skuInfos = SkuManager.GetAllSkuInfos();
        foreach (SkuInfo skuInfo in skuInfos)
        {
            ShopItem item = Instantiate(itemPrefab);
            item.MyTransform.SetParent(scrollRect.content, false);
            item.SetInfo(skuInfo);
            shopItems.Add(item);
        }

        NewIdeaItem ideaItem = Instantiate(newIdeaItem);
        ideaItem.MyTransform.SetParent(scrollRect.content, false);

        closeButton.onClick.AddListener(OnCloseClicked);
        // Positions the remove-ads group once for the starting scroll offset, before any scroll
        // change arrives.
        CalculateVisibleRowRange();
        RemoveAdButton.onClick.AddListener(OnRemoveAdClicked);

        Reg.EventDispatcher.AddEventListener(AppEventType.DiamondCountChanged, "OnDiamondsChanged", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.PaymentFailed, "OnPaymentFailed", this);

        Reg.EventDispatcher.AddEventListener(AppEventType.ShopAdLoaded, "OnShopAdLoaded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ShopAdRewarded, "OnShopAdRewarded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ShopAdClosed, "OnShopAdClosed", this);

        Reg.PlatformAPI.ReportEvent("shop", "show");
        FirebaseAnalyticsUtil.recordUserBehavior("Store_show");
    }

    protected override void WillClose()
    {
        RemoveAdButton.onClick.RemoveAllListeners();

        Reg.EventDispatcher.RemoveEventListener(AppEventType.DiamondCountChanged, "OnDiamondsChanged", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.PaymentFailed, "OnPaymentFailed", this);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.ShopAdLoaded, "OnShopAdLoaded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ShopAdRewarded, "OnShopAdRewarded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ShopAdClosed, "OnShopAdClosed", this);

        closeButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    #endregion

    public void onValueChanged(Vector2 value)
    {
        CalculateVisibleRowRange();
    }

    private void CalculateVisibleRowRange()
    {
        float viewportHeight = scrollRect.viewport.rect.height;
        float offset = scrollRect.content.anchoredPosition.y;
        float contentHeight = scrollRect.content.rect.height;

        UpdateListHeaderPosition(viewportHeight, offset, contentHeight);
    }


    #region life_cycle

    void UpdateListHeaderPosition(float viewportHeight, float offset, float contentHeight)
    {
        const float navBarHeight = 40.0f;
        var navTransform = (RectTransform)removeAdGroup.transform;

        // Places the group at the scroll offset minus half its own height minus a 40-unit bar:
        // with offset 100 and a group 400 high, y = 100 - 200 - 40 = -140.
        float adjust = offset - navTransform.rect.height / 2 - navBarHeight;

        removeAdGroup.anchoredPosition = new Vector2(0, adjust);
    }

    #endregion

    #region button_action

    void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();

        FirebaseAnalyticsUtil.recordUserBehavior("Store_close");
    }

    void OnRemoveAdClicked()
    {
        // Builds a SkuInfo for the "no_ads" product, marks it as RemoveAds and passes it to the
        // payment controller; on success, OnPaymentSucceed rechecks and hides the group.
        MonoSingleton<PaymentController>.Instance.GotoPayment(new SkuInfo(0, "no_ads", 0f, 0, 0f) { Type = SkuType.RemoveAds });
        FirebaseAnalyticsUtil.recordUserBehavior("Store_noads");
    }

    #endregion

    private void CheckShowNoAds()
    {
        if (Reg.PlatformAPI.IsAdFreeUser())
        {
            removeAdGroup.gameObject.SetActive(false);
            verticalLayoutGroup.padding.top = 40;
            // Turning the layout group off and on again makes it recompute with the new 40-unit
            // padding.
            verticalLayoutGroup.enabled = false;
            verticalLayoutGroup.enabled = true;
        }
        else
        {
            removeAdGroup.gameObject.SetActive(true);
            // The 480-unit top padding leaves room above the list for the visible remove-ads
            // group.
            verticalLayoutGroup.padding.top = 480;
        }
    }

    #region listener_events

    private void OnDiamondsChanged(AppEvent<int> evt)
    {

    }

    private void OnPaymentSucceed(AppEvent<string> evt)
    {
        CheckShowNoAds();
    }

    private void OnPaymentFailed(AppEvent<string> evt)
    {
        DialogManager.ShowDialog(DialogType.PaymentFailedDialog, new DialogContext("shop"), DialogShowOption.STACK);
    }

    private void OnShopAdLoaded(AppEvent evt)
    {
        shopWatchAdItem.SendMessage("ShowButton");
    }

    /// <summary>
    /// Set by the rewarded event and consumed on close, so diamonds are added once per rewarded
    /// view, and a close without a reward adds nothing.
    /// </summary>
    private bool isAdReward;

    private void OnShopAdRewarded(AppEvent evt)
    {
        isAdReward = true;
    }

    private void OnShopAdClosed(AppEvent evt)
    {
        if(isAdReward)
        {
            AddDiamondsDialog.AddDiamonds(60);
            isAdReward = false;
        }
    }

    /// <summary>
    /// Spawns diamond images under target, each popping in at a random tilt and offset, waiting,
    /// then flying to the coin counter and destroying itself; if the image or target is missing,
    /// the dialog closes immediately instead.
    /// </summary>
    private void AddDiamondAnim(AppEvent<int> evt)
    {
        if (null == flyDiamondsImage || null == target)
        {
            CloseImmediate();
            return;
        }
        var targetPosition = CoinCanvas.GetCoinPosition();
        Sequence animSequence = DOTween.Sequence();
        animSequence.AppendInterval(0.01f);

        // The number of flying diamonds comes from UserStrategy for the amount in the event, not
        // from the amount itself.
        int count = UserStrategy.CalculateAnimDiamond(evt.Data);

        var fadeIn = 0.07f;
        var animationDelay = 0.05f;

        for (int i = 1; i < count + 1; i++)
        {
            Image diamondAnimObj = Instantiate(flyDiamondsImage);
            diamondAnimObj.transform.SetParent(target.transform);
            diamondAnimObj.transform.localScale = Vector3.zero;
            diamondAnimObj.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-30f, 30f));
            diamondAnimObj.transform.position += (Vector3)(UnityEngine.Random.insideUnitCircle * 0.5f);
            diamondAnimObj.SetAlpha(0f);
            diamondAnimObj.gameObject.SetActive(true);

            Sequence tween = DOTween.Sequence();
            tween.Append(diamondAnimObj.transform.DOScale(1.2f, (animationDelay + 0.05f)).SetEase(Ease.OutBack));
            tween.Join(diamondAnimObj.DOFade(1, animationDelay));

            // Hold time before the flight: with count 3, diamond 1 waits 0.15 + 0.14 + 0.1 = 0.39
            // s and diamond 3 waits 0.15 + 0 - 0.1 = 0.05 s.
            tween.AppendInterval(animationDelay * count + (fadeIn) * (count - i) + ((count - 1 - i) * 0.1f));

            tween.Append(diamondAnimObj.transform.DOMove(targetPosition, 0.4f).SetEase(Ease.InBounce));
            tween.Join(diamondAnimObj.transform.DOScale(Vector3.one, 0.4f));

            tween.OnComplete(() =>
            {
                if (null != diamondAnimObj)
                {
                    Destroy(diamondAnimObj.gameObject);
                }
            });

            // Staggers each diamond's start by 0.07 s per index, so diamond 1 starts at 0.07 s and
            // diamond 3 at 0.21 s.
            animSequence.Join(tween.SetDelay(i * fadeIn));

        }

        // At 0.8 s into the whole sequence, the collect sound plays, but only for a positive
        // amount.
        animSequence.InsertCallback(0.8f, () =>
        {
            if (evt.Data > 0)
            {
                SoundHelper.Collect();
            }
        });

        // Runs on unscaled time, so the animation plays even when Time.timeScale is 0.
        animSequence.SetUpdate(true);
    }

    #endregion
}
