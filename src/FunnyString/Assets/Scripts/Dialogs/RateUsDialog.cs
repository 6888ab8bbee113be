/*
 * Shows a star-rating prompt whose star count, held in index, is set by a slider or by an
 * UpdateRateStar app event and redrawn by switching star objects on and off. Initialize reads the
 * context key, draws the starting stars and subscribes to app events and button clicks. WillClose
 * unsubscribes all of them before base teardown. A WhereOrNotFirstClick event acts on the chosen
 * count: five stars hands the same context to RateUsSubmitDialog, and one to four stars enlarges
 * the view and reveals the submit and no-thanks buttons. Submitting stores false under the key and
 * opens the platform contact flow.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RateUsDialog : DialogBase<RateUsDialogContext>
{
    [SerializeField] GameObject[] imageStar;
    [SerializeField] Slider starSlider;
    [SerializeField] Button submitButton;
    [SerializeField] Button noThanksButton;
    [SerializeField] Button closeButton;

    /// <summary>
    /// Number of lit stars; the shown paths keep it from 0 to 5, and it starts at 0, so no star is
    /// lit on open.
    /// </summary>
    private int index;
    private string key;

    #region dialog_life_cycle

    public override DialogType DialogType { get { return DialogType.RateUsDialog; } }


    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        key = dialogContext.Key;
        UpdateRateStars();

        // event listen and clicked event
        Reg.EventDispatcher.AddEventListener(AppEventType.UpdateRateStar, "OnUpdateRateStar", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.WhereOrNotFirstClick, "FirstUpClick", this);
        starSlider.onValueChanged.AddListener(OnStarSliderChangeValue);
        submitButton.onClick.AddListener(OnSubmitButtonClicked);
        noThanksButton.onClick.AddListener(OnNoThanksClicked);
        closeButton.onClick.AddListener(OnCloseClicked);

        Reg.PlatformAPI.ReportEvent("rateus", "show");
    }

    protected override void WillClose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.UpdateRateStar, "OnUpdateRateStar", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.WhereOrNotFirstClick, "FirstUpClick", this);
        starSlider.onValueChanged.RemoveAllListeners();
        submitButton.onClick.RemoveAllListeners();
        noThanksButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    #endregion


    // listener to event or Button click event
    #region listener_events

    // Listener to event
    void OnUpdateRateStar(AppEvent<int> evt)
    {
        index = evt.Data;
        UpdateRateStars();
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "rate" + index);
    }

    void OnStarSliderChangeValue(float value)
    {
        // Maps the slider value onto a star count by rounding up: 0.41 gives ceil(2.05) = 3 stars,
        // 0 gives 0 and 1 gives 5.
        index = Mathf.CeilToInt(value * 5f);
        UpdateRateStars();
    }

    void FirstUpClick(AppEvent evt)
    {
        if (index == 5) {
            // create a rateus click action message tracking
            MessageTracking message = new MessageTracking() {
                Name = "rateus"
            };

            // The same context object is passed on, so its Key reaches RateUsSubmitDialog, which
            // writes the same preference when it submits.
            RateUsDialogContext context = dialogContext;
            context.SetFrom(message);

            SoundHelper.DialogAppear();
            CloseRateUsDialog();
            Reg.PlatformAPI.ReportEvent("rateus", "5");
            DialogManager.ShowDialog(DialogType.RateUsSubmitDialog, context, DialogShowOption.STACK);
        } else if (index < 5 && index > 0) {
            if (viewRectTransform == null)
                return;
            viewRectTransform.sizeDelta = new Vector2(viewRectTransform.sizeDelta.x, 917);
            noThanksButton.gameObject.SetActive(true);
            submitButton.gameObject.SetActive(true);

        }
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "rate" + index);
    }

    void CloseRateUsDialog()
    {
        Close();
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "close");
    }

    #endregion

    #region button_action

    public void OnCloseClicked()
    {
        SoundHelper.Button();
        CloseRateUsDialog();
        Reg.PlatformAPI.ReportEvent("rateus", "close");

        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_close");
    }

    public void OnNoThanksClicked()
    {

        SoundHelper.Button();
        CloseRateUsDialog();

        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_no_thxs");
    }

    public void OnSubmitButtonClicked()
    {
        SoundHelper.Button();
        RecordKey();
        Close();
        Reg.PlatformAPI.ContactUs();
        Reg.PlatformAPI.ReportEvent("rateus", index.ToString());
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "submit");
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");
    }

    #endregion

    private void UpdateRateStars()
    {
        if (imageStar == null)
            return;
        // Lights stars 0 to index-1 and hides index to 4, so imageStar needs five entries; with
        // index 2, stars 0 and 1 show and stars 2 to 4 hide.
        for (var i = 0; i < index; i++) {
            GameObject star = imageStar[i];
            if (star != null) star.SetActive(true);
        }
        for (var i = 4; i >= index; i--) {
            GameObject star = imageStar[i];
            if (star != null) star.SetActive(false);
        }
    }

    /// <summary>
    /// A null or empty key skips the write.
    /// </summary>
    private void RecordKey()
    {
        if (!string.IsNullOrEmpty(key))
            CPlayerPrefs.SetBool(key, false);
    }
}
