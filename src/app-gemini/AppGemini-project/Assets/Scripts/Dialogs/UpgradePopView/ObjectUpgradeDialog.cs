/*
 * Offers an upgrade for an unlocked object in exchange for watching a rewarded video. On setup it
 * shows the object's sprite and both descriptions and sets the watch button from the ad's load
 * state. It also subscribes to the loaded, rewarded and closed video events. A reward sets a flag,
 * and when the video then closes, the dialog closes and passes the context's callback to an
 * upgrade-succeeded dialog. Closing any other way runs that callback directly, so it goes to one
 * place or the other.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Context filled through its public fields: the object being upgraded and a callback to run when
/// the offer ends.
/// </summary>
public class UpgradeDialogContext : DialogContext
{
	public int LevelOrder;
	public ICollectable unlockObject;
	public System.Action callback;
	public UpgradeDialogContext() : base() {
	}
}

public class ObjectUpgradeDialog : DialogBase<UpgradeDialogContext>
{
	[SerializeField] private Button watchAdButton;
	[SerializeField] private Image loadingImg;
	[SerializeField] private Image videoIconImg;
	[SerializeField] private Button nothanksButton;

	[SerializeField] private Image objectImage;
	[SerializeField] private Text normalDesc;
	[SerializeField] private Text upgradeDesc;
	private bool isRewarded = false;
	public override DialogType DialogType
	{
		get { return DialogType.ObjectUpgradeDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		var isLoaded = AppHintRewardAd.ObjectUpgrade.IsLoadedWhenShow();
		watchAdButton.interactable = isLoaded;
		loadingImg.gameObject.SetActive(!isLoaded);
		videoIconImg.gameObject.SetActive(isLoaded);
		objectImage.sprite = MonoSingleton<ObjectList>.Instance.GetDropObjectSprite(dialogContext.unlockObject);
		// The headset item gets a 1.5 scale, set with a zero-length tween.
		if (dialogContext.unlockObject.GetAssetName().Equals("item_headset"))
		{
			objectImage.rectTransform.DOScale(1.5f, 0);
		}
		objectImage.SetNativeSize();
		normalDesc.text = dialogContext.unlockObject.GetDesc();
		upgradeDesc.text = dialogContext.unlockObject.GetUpgradeDesc();
		nothanksButton.onClick.AddListener(OnNoThxsClicked);
		watchAdButton.onClick.AddListener(OnWatchAdClicked);
		// These strings match the handler method names below and the removals in WillClose, and
		// they must stay in step with them.
		EventDispatcher.AddEventListener(AppEventType.ObjectUpgradeLoaded, "OnVideoLoaded", this);
		EventDispatcher.AddEventListener(AppEventType.ObjectUpgradeRewarded, "OnVideoReward", this);
		EventDispatcher.AddEventListener(AppEventType.ObjectUpgradeClosed, "OnVideoClosed", this);
		PlatformAPI.ReportEvent("upgrade", "show", isLoaded.ToString());
		FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_show");
	}

	protected override void WillClose()
	{
		base.WillClose();
		EventDispatcher.RemoveEventListener(AppEventType.ObjectUpgradeLoaded, "OnVideoLoaded", this);
		EventDispatcher.RemoveEventListener(AppEventType.ObjectUpgradeRewarded, "OnVideoReward", this);
		EventDispatcher.RemoveEventListener(AppEventType.ObjectUpgradeClosed, "OnVideoClosed", this);
		nothanksButton.onClick.RemoveAllListeners();
		watchAdButton.onClick.RemoveAllListeners();
		// When the video was rewarded, the callback is left for the success dialog instead.
		if(dialogContext != null && dialogContext.callback != null && !isRewarded){
			dialogContext.callback();
		}
	}

	public void OnCloseClicked()
	{
		this.Close();
		PlatformAPI.ReportEvent("upgrade", "close", string.Empty);
		FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_close");
	}

	public void OnNoThxsClicked()
	{
		this.Close();
		FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_no_thxs");
	}

	private void OnWatchAdClicked()
	{
		// Load state is checked again because it may have changed since setup; if the ad is not
		// loaded, a toast says ads are not ready.
		if(AppHintRewardAd.ObjectUpgrade.IsLoadedWhenShow()){
			VideoController.Instance.TryLookVideo("objectupgrade");
		} else {
			DialogManager.ShowToast("Ads Not Ready", null);
		}
		PlatformAPI.ReportEvent("upgrade", "click_btn", string.Empty);
		FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_btn_click");
	}
	private void OnVideoLoaded(AppEvent evt)
	{
		watchAdButton.interactable = true;
		loadingImg.gameObject.SetActive(false);
		videoIconImg.gameObject.SetActive(true);
		PlatformAPI.ReportEvent("upgrade", "wait_loaded", string.Empty);
	}
	
	private void OnVideoReward(AppEvent evt)
	{
		isRewarded = true;
		PlatformAPI.ReportEvent("upgrade", "reward", string.Empty);
	}
	
	private void OnVideoClosed(AppEvent evt){
		if(this.isRewarded){
			this.Close();
			DialogManager.ShowDialog(DialogType.UpgradeSucceedDialog, new UpgradeSucceedDialogContext(){
				callback = dialogContext.callback,
			}, DialogShowOption.STACK);
		}
	}
	
	/// <summary>
	/// Always reports the dialog as not closable, leaving closing to its buttons and the
	/// rewarded-video path.
	/// </summary>
	public override bool Closable()
	{
		return false;
	}
}
