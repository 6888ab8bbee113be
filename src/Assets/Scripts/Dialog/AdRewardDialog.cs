/*
 * Offers a multiplied diamond reward for watching a rewarded video after a lucky spin. Initialize
 * fills the labels and prize icon from the context, registers the dialog for the LuckySpinRewarded
 * and LuckySpinClosed app events, and enables the watch button only when an ad is loaded. Closing
 * without the ad grants the base diamonds. When an ad plays, the rewarded event sets isRewarded,
 * and the closed event then closes the dialog and grants diamonds times multiplier. WillClose
 * removes the button and event listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carries the base diamond amount, the multiplier shown as GET X, and the spin result that picks
/// the icon.
/// </summary>
public class AdRewardDialogContext : DialogContext
{
    public AdRewardDialogContext(int diamonds, int multiplier, LuckySpinResult result, MessageTracking from = null) : base(from)
    {
        this.Diamonds = diamonds;
        this.Multiplier = multiplier;
        this.Result = result;
    }

    public int Diamonds { get; private set; }

    public int Multiplier { get; private set; }

    public LuckySpinResult Result { get; private set; }

    public bool ShouldLaunchLuckySpin = false;
}

public class AdRewardDialog : DialogBase<AdRewardDialogContext>
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Button watchAdButton;
    [SerializeField] private Image videoImage;
    [SerializeField] private Image videoLoadingImage;
    [SerializeField] private Text tipText;
    [SerializeField] private Image iconImage;
    [SerializeField] private Text bonusText;
    [SerializeField] private Sprite[] iconSprites;

    private int diamonds;
    private int multiplier;
    private bool isRewarded;
    private bool shouldLaunchLuckySpin;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.AdRewardDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        diamonds = dialogContext.Diamonds;
        multiplier = dialogContext.Multiplier;
        tipText.text = $"GET X{multiplier}";
        bonusText.text = $"{diamonds}";
        // Each of the four diamond packs maps to an index in iconSprites, so the array needs at
        // least four entries; any other result keeps the prefab's sprite.
        switch (dialogContext.Result)
        {
            case LuckySpinResult.DiamondPackA:
                iconImage.sprite = iconSprites[0];
                break;
            case LuckySpinResult.DiamondPackB:
                iconImage.sprite = iconSprites[1];
                break;
            case LuckySpinResult.DiamondPackC:
                iconImage.sprite = iconSprites[2];
                break;
            case LuckySpinResult.DiamondPackD:
                iconImage.sprite = iconSprites[3];
                break;
        }
        // Resizes the icon to the chosen sprite's own pixel size.
        iconImage.SetNativeSize();

        closeButton.onClick.AddListener(OnCloseClicked);
        watchAdButton.onClick.AddListener(OnWatchAdClicked);

        // Ad readiness is read only here: with no ad loaded, the button stays disabled and the
        // loading image shows instead of the video image.
        var visible = AppHintRewardAd.LuckySpin.IsLoadedWhenShow();
        // Handlers are bound by method name, so these strings must match the private methods
        // below; WillClose removes them with the same arguments.
        Reg.EventDispatcher.AddEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this, false);

        watchAdButton.interactable = visible;
        videoImage.gameObject.SetActive(visible);
        videoLoadingImage.gameObject.SetActive(!visible);
        FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_coinspopup_show");
    }

    protected override void WillClose()
    {
        closeButton.onClick.RemoveAllListeners();
        watchAdButton.onClick.RemoveAllListeners();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this, false);

        base.WillClose();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void OnCloseClicked()
    {
        // Gives the base amount only, without the multiplier.
        Close();
        AddDiamondsDialog.AddDiamonds(diamonds);
        FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_coinspopup_close");
    }

    /// <summary>
    /// 观看视频
    /// </summary>
    private void OnWatchAdClicked()
    {
        if (shouldLaunchLuckySpin)
        {
            if (VideoController.Instance.TryLookVideo("lucky_spin_notify"))
            {
                // Disabling the button after a successful start keeps a second tap from launching
                // another video.
                watchAdButton.interactable = false;
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
        }
        else
        {
            if (VideoController.Instance.TryLookVideo("lucky_spin"))
            {
                watchAdButton.interactable = false;
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_coinspopup_btn_click");
    }

    private void OnLuckySpinRewarded(AppEvent evt)
    {
        isRewarded = true;
    }

    private void OnLuckySpinClosed(AppEvent evt)
    {
        Close();
        // Grants only when the rewarded event came before the close, e.g. 50 diamonds with
        // multiplier 3 adds 150. An ad closed early shuts the dialog with nothing granted, and
        // clearing the flag makes the grant happen once.
        if (isRewarded)
        {
            isRewarded = false;
            AddDiamondsDialog.AddDiamonds(diamonds * multiplier);
        }
    }

    private void OnLuckySpinNotifyVideoRewarded(AppEvent evt)
    {
        isRewarded = true;
    }

    private void OnLuckySpinNotifyVideoClosed(AppEvent evt)
    {
        Close();
        if (isRewarded)
        {
            isRewarded = false;
            AddDiamondsDialog.AddDiamonds(diamonds * multiplier);
        }
    }
}
