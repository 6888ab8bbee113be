/*
 * Shows a dialog where the player types a gift code and submits it for checking. Pressing check
 * trims the text and rejects an empty code with a toast. Otherwise it disables the button and asks
 * GiftCodeManager to send the request, re-enabling the button if the request can't be sent. The
 * outcome arrives later as a GiftCodeCompleted event: success closes the dialog, and any other
 * status re-enables the button. The listener is added in Initialize and removed in WillClose along
 * with the button handlers, so each opening pairs one registration with one removal.
 */
#region

using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

#endregion

public class GiftCodeDialog : DialogBase<DialogContext>
{
    [SerializeField] private Button closeBtn;

    [SerializeField] private Button checkBtn;

    [SerializeField] private InputField codeInputField;

    /// <summary>
    /// Code of the request in flight, kept only for the success report and cleared whenever a
    /// completion event arrives.
    /// </summary>
    private string requestCode;

    public override DialogType DialogType
    {
        get { return DialogType.GiftCodeDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        InitialButton();
        // Starts transparent; DoOpenAction makes it visible once the flash transition runs.
        canvasGroup.alpha = 0;
        // The handler is named by string and matches the private OnGiftCodeCompleted below, so
        // renaming one means renaming the other.
        Reg.EventDispatcher.AddEventListener(AppEventType.GiftCodeCompleted, "OnGiftCodeCompleted", this, false);
    }

    private void InitialButton()
    {
        closeBtn.onClick.AddListener(OnCloseClick);
        checkBtn.onClick.AddListener(OnCheckClick);
    }

    protected override void DoOpenAction()
    {
        TransitionBase.DoTransition(TransitionType.Flash, delegate { canvasGroup.alpha = 1; });
    }

    protected override void DoCloseAction()
    {
        TransitionBase.DoTransition(TransitionType.Flash, DidClose);
    }

    protected override void WillClose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.GiftCodeCompleted, "OnGiftCodeCompleted", this, false);
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        closeBtn.onClick.RemoveAllListeners();
        checkBtn.onClick.RemoveAllListeners();
    }

    private void OnCloseClick()
    {
        SoundHelper.Button();
        Close();
        Reg.PlatformAPI.ReportEvent("GiftCodeDialog", "close", string.Empty);
    }

    private void OnCheckClick()
    {
        var code = codeInputField.text.Trim();
        if (IsInvalid(code))
        {
            Reg.PlatformAPI.ShowToast("Please enter correct gift code.");
        }
        else
        {
            // Disabled before sending so repeated taps can't submit the same code again while the
            // reply is pending.
            checkBtn.interactable = false;
            if (GiftCodeManager.Instance.TryVerifyGiftCode(code))
            {
                requestCode = code;
            }
            else
            {
                checkBtn.interactable = true;
                Reg.PlatformAPI.ShowToast("Network error.");
            }
        }
    }

    private bool IsInvalid(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    private void OnGiftCodeCompleted(AppEvent<GiftCodeResponse> evt)
    {
        var what = evt.Data;
        switch (what.status)
        {
            case GiftCodeResponse.Status.Ok:
                Reg.PlatformAPI.ReportEvent("gift_code", "success_callback", requestCode);
                Close();
                break;
            default:
                checkBtn.interactable = true;
                break;
        }

        requestCode = null;
    }
}
