/*
 * Presents the settings panel, which mirrors GameOptions flags for background music, button sound
 * and notifications as paired on/off images and flips them on click. Initialize shows the
 * gift-code panel and sizes the view before base setup, then draws the flags and version text and
 * wires every button; WillClose removes those listeners before base teardown. Rate us and gift
 * code open further dialogs stacked on top, each given a MessageTracking named "settings". OnHide
 * deactivates the panel, and OnRestore reactivates it with a fade followed by a scale-in. Share
 * and feedback hand off to the platform API.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private GameObject openedBgMusicImage;

    [SerializeField]
    private GameObject closedBgMusicImage;

    [SerializeField]
    private GameObject openedButtonSoundImage;

    [SerializeField]
    private GameObject closedButtonSoundImage;

    [SerializeField]
    private GameObject openNotificationOnImage;

    [SerializeField]
    private GameObject closeNotificationOnImage;

    [SerializeField]
    private Text VersionNameText;

    [SerializeField]
    Image giftCodePanel;

    [SerializeField]
    private Button giftCodeButton;

    [SerializeField]
    private Button rateUSButton;

    [SerializeField]
    private Button feedbackButton;

    [SerializeField]
    private Button shareButton;

    [SerializeField]
    private Button musicButton;

    [SerializeField]
    private Button soundButton;

    [SerializeField]
    private Button notificationButton;

    [SerializeField]
    private Button closeButton;

    public override DialogType DialogType { get { return DialogType.SettingsDialog; } }

    #region dialog_life_cycle

    public override void Initialize(DialogContext context)
    {
		giftCodePanel.gameObject.SetActive (true);
		viewRectTransform.sizeDelta = new Vector2 (viewRectTransform.sizeDelta.x , 1490);
        base.Initialize(context);
        // Notification images are drawn here and in OnNotificationOnButtonClicked, not in
        // UpdateSwitcherState, which covers only music and sound.
        openNotificationOnImage.SetActive(GameOptions.Instance.IsNotificationOn);
        closeNotificationOnImage.SetActive(!GameOptions.Instance.IsNotificationOn);
        ShowVersionName();
        UpdateSwitcherState();
        ButtonAddOnClicked();
    }

    /// <summary>
    /// Clearing every onClick pairs with ButtonAddOnClicked; if a later Initialize ran on the same
    /// instance without this, each button would gain a second listener.
    /// </summary>
    protected override void WillClose()
    {
        ButtonRemoveOnClicked();
        base.WillClose();
    }

    /// <summary>
    /// Reports the show event after the base opening logic.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();
        Reg.PlatformAPI.ReportEvent("settingDialog", "show");
    }

    public override void OnRestore()
    {
        gameObject.SetActive(true);
        // Restores from hidden by reactivating the object, starting it transparent at a squashed
        // 0.25 by 0.3 scale, fading to full opacity over 0.15 s and only then scaling back to
        // originViewScaleValue over 0.5 s with an overshooting OutBack ease, because Append runs
        // the steps in sequence.
        canvasGroup.alpha = 0;
        viewRectTransform.localScale = new Vector3(0.25f, 0.3f, 1);
        Sequence openFinish = DOTween.Sequence();
        openFinish.Append(canvasGroup.DOFade(1, 0.15f));
        openFinish.Append(viewRectTransform.DOScale(originViewScaleValue, 0.5f)
            .SetEase(Ease.OutBack));

        base.OnRestore();
    }

    /// <summary>
    /// Hiding only deactivates the object; OnRestore turns it back on.
    /// </summary>
    public override void OnHide()
    {
        gameObject.SetActive(false);
        base.OnHide();
    }

    #endregion

    #region life_cycle

    private void ButtonAddOnClicked()
    {
        rateUSButton.onClick.AddListener(OnRatingUsClicked);
        feedbackButton.onClick.AddListener(OnFeedbackButtonClicked);
        shareButton.onClick.AddListener(OnShareButtonClicked);
        musicButton.onClick.AddListener(OnBgMusicSwitcherClicked);
        soundButton.onClick.AddListener(OnBtnSoundSwitcherClicked);
        notificationButton.onClick.AddListener(OnNotificationOnButtonClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
        giftCodeButton.onClick.AddListener(OnGiftCodeClicked);
    }

    private void ButtonRemoveOnClicked()
    {
        rateUSButton.onClick.RemoveAllListeners();
        feedbackButton.onClick.RemoveAllListeners();
        shareButton.onClick.RemoveAllListeners();
        musicButton.onClick.RemoveAllListeners();
        soundButton.onClick.RemoveAllListeners();
        notificationButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        giftCodeButton.onClick.RemoveAllListeners();
    }

    #endregion

    #region button_action

    public void OnCloseClicked()
    {
        Close();
        SoundHelper.Button();

        Reg.PlatformAPI.ReportEvent("settingDialog", "close");
        UserBehaviorUtil.TrackUserBehavior("setting", "close");

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_close");
    }

    /// <summary>
    /// Opens RateUsDialog stacked over settings with a MessageTracking named "settings" and no
    /// parent, so the rating flow runs on top of this panel.
    /// </summary>
    public void OnRatingUsClicked()
    {
        Reg.PlatformAPI.ReportEvent("settingDialog", "rateus");
        SoundHelper.DialogAppear();
        MessageTracking message = new MessageTracking() {
            Name = "settings",
			Parent = null
        };
        RateUsDialogContext context = new RateUsDialogContext(null, message);
        DialogManager.ShowDialog(DialogType.RateUsDialog, context, DialogShowOption.STACK);

        UserBehaviorUtil.TrackUserBehavior("setting", "rate_us");

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_rateus");
    }

    /// <summary>
    /// Flips IsBgMusicOn and stops or starts the background track to match; in both branches the
    /// click sound and image refresh run after the flag changes.
    /// </summary>
    public void OnBgMusicSwitcherClicked()
    {
        if (GameOptions.Instance.IsBgMusicOn) {
            GameOptions.Instance.IsBgMusicOn = false;
            SoundHelper.StopBackgound();
            UserBehaviorUtil.TrackUserBehavior("setting", "music_off");

            FirebaseAnalyticsUtil.recordUserBehavior("Setting_music_off");
        } else {
            GameOptions.Instance.IsBgMusicOn = true;
            SoundHelper.StartMergeBackground();

            UserBehaviorUtil.TrackUserBehavior("setting", "music_on");

            FirebaseAnalyticsUtil.recordUserBehavior("Setting_music_on");
        }

        SoundHelper.Button();
        UpdateSwitcherState();
    }

    /// <summary>
    /// Flips IsBtnSoundOn; unlike the music toggle, this one refreshes the images before the click
    /// sound plays.
    /// </summary>
    public void OnBtnSoundSwitcherClicked()
    {
        if (GameOptions.Instance.IsBtnSoundOn) {
            GameOptions.Instance.IsBtnSoundOn = false;
            UserBehaviorUtil.TrackUserBehavior("setting", "sound_off");

            FirebaseAnalyticsUtil.recordUserBehavior("Setting_sound_off");
        } else {
            GameOptions.Instance.IsBtnSoundOn = true;
            UserBehaviorUtil.TrackUserBehavior("setting", "sound_on");

            FirebaseAnalyticsUtil.recordUserBehavior("Setting_sound_on");

        }
        UpdateSwitcherState();
        SoundHelper.Button();
    }

    /// <summary>
    /// Each setting's two images are set to opposite values, so exactly one image of each pair is
    /// active after this runs.
    /// </summary>
    private void UpdateSwitcherState()
    {
        openedBgMusicImage.SetActive(GameOptions.Instance.IsBgMusicOn);
        closedBgMusicImage.SetActive(!GameOptions.Instance.IsBgMusicOn);

        openedButtonSoundImage.SetActive(GameOptions.Instance.IsBtnSoundOn);
        closedButtonSoundImage.SetActive(!GameOptions.Instance.IsBtnSoundOn);
    }

    public void OnShareButtonClicked()
    {
        Reg.PlatformAPI.ShareApp();
        UserBehaviorUtil.TrackUserBehavior("setting", "share");
        SoundHelper.DialogAppear();

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_share");
    }

    public void OnFeedbackButtonClicked()
    {
        Reg.PlatformAPI.ContactUs();
        UserBehaviorUtil.TrackUserBehavior("setting", "contact");
        SoundHelper.DialogAppear();

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_feedback");
    }

    public void OnNotificationOnButtonClicked()
    {
        // Toggles the stored notification flag, redraws both images from the new value and logs
        // "on" or "off" to match.
        GameOptions.Instance.IsNotificationOn = !GameOptions.Instance.IsNotificationOn;
        openNotificationOnImage.SetActive(GameOptions.Instance.IsNotificationOn);
        closeNotificationOnImage.SetActive(!GameOptions.Instance.IsNotificationOn);

        if (GameOptions.Instance.IsNotificationOn)
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_notification_on");
        else
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_notification_off");
    }

    #endregion

    private void ShowVersionName()
    {
        VersionNameText.text = string.Format("Version {0}", Reg.PlatformAPI.GetVersionName());
    }

    /// <summary>
    /// Opens the gift-code dialog stacked on top, with a fresh DialogContext carrying the
    /// "settings" tracking message.
    /// </summary>
    private void OnGiftCodeClicked()
    {
        Reg.PlatformAPI.ReportEvent("settingDialog", "giftcode");
        SoundHelper.DialogAppear();

        MessageTracking message = new MessageTracking() {
            Name = "settings",
            Parent = null
        };
        DialogManager.ShowDialog(DialogType.GiftCodeDialog, new DialogContext(message), DialogShowOption.STACK);

        UserBehaviorUtil.TrackUserBehavior("setting", "gift_code");

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_giftcode");
    }

}
