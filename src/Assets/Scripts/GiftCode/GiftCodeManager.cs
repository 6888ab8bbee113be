/*
 * Sends gift codes to the platform for verification and turns the platform's JSON reply into a
 * GiftCodeResponse. Codes come from the dialog through TryVerifyGiftCode, or from an app-open
 * command named "giftcode" that carries a "code" parameter. That command is checked once at Awake
 * and then on every later InterAppAction while monitoring. A successful send shows the loading
 * dialog. The callback and error handlers hide it, report analytics, show toasts or grant
 * diamonds, and then dispatch GiftCodeCompleted so listeners such as the dialog can react.
 */
#region

using System;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;

#endregion

public class GiftCodeManager : MonoSingleton<GiftCodeManager>
{
    /// <summary>
    /// Guards against subscribing to InterAppAction twice, or unsubscribing when not subscribed.
    /// </summary>
    private bool isMonitoring;

    protected override void Awake()
    {
        base.Awake();
        StartMonitoring();
    }

    protected override void OnDestroy()
    {
        StopMonitoring();
        base.OnDestroy();
    }

    public bool TryVerifyGiftCode(string giftcode)
    {
        // Loading is shown only when the platform accepted the request, so a failed send leaves
        // nothing for the callbacks to hide.
        var sucess = Reg.PlatformAPI.TryVerifyGiftCode(giftcode);
        if (sucess)
        {
            LoadingDialog.StartLoading();
        }

        return sucess;
    }

    public void StartMonitoring()
    {
        if (isMonitoring)
        {
            return;
        }

        isMonitoring = true;
        // Handles the command the app was opened with before listening for later ones, so a code
        // passed at launch isn't missed.
        HandleOpenCommand(ApplicationStart.Instance.OpenCommand, ApplicationStart.Instance.OpenParameters);
        ApplicationStart.Instance.InterAppAction += HandleOpenCommand;
    }

    public void StopMonitoring()
    {
        if (!isMonitoring)
        {
            return;
        }

        isMonitoring = false;
        ApplicationStart.Instance.InterAppAction -= HandleOpenCommand;
    }

    private void HandleOpenCommand(string command, Dictionary<string, string> parameters)
    {
        if (command != "giftcode")
        {
            return;
        }

        if (parameters == null || !parameters.ContainsKey("code"))
        {
            return;
        }

        var giftCode = parameters["code"];
        TryVerifyGiftCode(giftCode);
    }

    private void OnGiftCodeVerificationCallback(string value)
    {
        LoadingDialog.EndLoading();
        var response = new GiftCodeResponse();
        try
        {
            var rootNode = JSON.Parse(value);
            // Maps the reply's numeric code to a status: 0 is Ok, and 101, 201, 301, 302 and 303
            // map to the listed statuses, with 201 and 303 both giving Invalid. Anything else is
            // Unknown, and every non-zero case also copies "msg" for the toast.
            var result = rootNode["code"].AsInt;
            switch (result)
            {
                case 0:
                    response.status = GiftCodeResponse.Status.Ok;
                    // A missing diamond entry gives 0, so a success without a reward grants
                    // nothing below.
                    if (rootNode["data"]["params"]["diamond"] != null)
                    {
                        response.diamond = rootNode["data"]["params"]["diamond"].AsInt;
                    }
                    else
                    {
                        response.diamond = 0;
                    }

                    break;
                case 101:
                    response.status = GiftCodeResponse.Status.NoCode;
                    response.message = rootNode["msg"].Value;
                    break;
                case 201:
                    response.status = GiftCodeResponse.Status.Invalid;
                    response.message = rootNode["msg"].Value;
                    break;
                case 301:
                    response.status = GiftCodeResponse.Status.Failed;
                    response.message = rootNode["msg"].Value;
                    break;
                case 302:
                    response.status = GiftCodeResponse.Status.Expired;
                    response.message = rootNode["msg"].Value;
                    break;
                case 303:
                    response.status = GiftCodeResponse.Status.Invalid;
                    response.message = rootNode["msg"].Value;
                    break;
                default:
                    response.status = GiftCodeResponse.Status.Unknown;
                    response.message = rootNode["msg"].Value;
                    break;
            }
        }
        catch (Exception)
        {
            // Any exception while parsing or reading the reply becomes Unknown with a generic
            // message, so the completion event is still dispatched.
            response.status = GiftCodeResponse.Status.Unknown;
            response.message = "Unknown error.";
        }

        if (response.status == GiftCodeResponse.Status.Ok)
        {
            Reg.PlatformAPI.ReportEvent("gift_code", "success", string.Empty);
            // The balance report and the diamond grant happen only for a positive amount.
            if (response.diamond > 0)
            {
                Reg.PlatformAPI.ReportEvent("balance_change", "gift_code", response.diamond.ToString());
                AddDiamondsDialog.AddDiamonds(response.diamond, null);
            }
        }
        else
        {
            Reg.PlatformAPI.ReportEvent("gift_code", "fail", string.Empty);
            if (!string.IsNullOrEmpty(response.message))
            {
                Reg.PlatformAPI.ShowToast(response.message);
            }
        }

        // Dispatched on both the success and failure paths after the toast or reward, so the
        // dialog can close or re-enable its button.
        Reg.EventDispatcher.DispatchEvent(AppEventType.GiftCodeCompleted, response);
    }

    private void OnGiftCodeVerificationError(string value)
    {
        LoadingDialog.EndLoading();
        // Transport failures are reported as Unknown, which the dialog treats like any other
        // non-success.
        var response = new GiftCodeResponse() {status = GiftCodeResponse.Status.Unknown, message = "Network error."};
        Reg.PlatformAPI.ShowToast(response.message);
        Reg.EventDispatcher.DispatchEvent(AppEventType.GiftCodeCompleted, response);
    }
}
