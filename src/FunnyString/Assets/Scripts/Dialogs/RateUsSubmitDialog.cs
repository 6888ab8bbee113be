/*
 * Asks for a five-star store rating after RateUsDialog hands over its context. Submit writes false
 * under the context key, closes and opens the platform rating flow. Close and no-thanks only close
 * and record analytics; close reports "0" where submit reports "1", and no-thanks reports nothing
 * to the platform.
 */
using UnityEngine;
using UnityEngine.UI;


public class RateUsSubmitDialog : DialogBase<RateUsDialogContext>
{
    [SerializeField] private Text descriptionText;
    [SerializeField] Button submitButton;
    [SerializeField] Button noThanksButton;
    [SerializeField] Button closeButton;

    private string key;

    public override DialogType DialogType { get { return DialogType.RateUsSubmitDialog; } }

    #region life_cycle

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        key = dialogContext.Key;
        // The prompt text is fixed here and is not taken from the context.
        descriptionText.text = "Rate 5 Stars in Google Play?";
        submitButton.onClick.AddListener(OnSubmitButtonClicked);
        noThanksButton.onClick.AddListener(OnNoThanksClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        submitButton.onClick.RemoveAllListeners();
        noThanksButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    #endregion

    #region button_action

    public void OnSubmitButtonClicked()
    {
        SoundHelper.Button();
        RecordKey();
        Close();
        Reg.PlatformAPI.RateUs();
        Reg.PlatformAPI.ReportEvent("rateussubmit", "1");
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "submit");
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");
    }

    public void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
        Reg.PlatformAPI.ReportEvent("rateussubmit", "0");
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "close");
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_close");
    }

    public void OnNoThanksClicked()
    {
        SoundHelper.Button();
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_no_thxs");
    }

    #endregion

    /// <summary>
    /// Writes only when the key is non-empty, the same check RateUsDialog uses, so submitting from
    /// either dialog leaves the same stored value.
    /// </summary>
    private void RecordKey()
    {
        if (!string.IsNullOrEmpty(key))
            CPlayerPrefs.SetBool(key, false);
    }
}
