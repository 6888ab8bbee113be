/*
 * Buys coins for a chosen SKU through the platform API and shows a loading dialog until the
 * platform reports a success or failure carrying a SKU string. currentSkuInfo is shared by the
 * start call, both result handlers and the retry listener. Its HasResult flag lets only the first
 * result that matches the SKU take effect. Retry buys the last SKU again.
 */
using UnityEngine;

public class PaymentController : MonoSingleton<PaymentController>
{
    private SkuInfo currentSkuInfo;

    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.PaymentRetry, "OnPaymentRetry", this, false);
    }

    public void GotoPayment(SkuInfo info)
    {
        // Must be set before DoPaymentAction, which dereferences it; retries reuse this same
        // object.
        currentSkuInfo = info;
        DoPaymentAction();
    }

    void DoPaymentAction()
    {
        // Clearing the flag lets the next matching result for this purchase be applied once.
        currentSkuInfo.HasResult = false;
        Reg.PlatformAPI.BuyCoin(currentSkuInfo.Sku);
        LoadingDialog.StartLoading();
    }

    private void PaymentSuccess(string msg)
    {
        LoadingDialog.EndLoading();
        // The SKU is matched ignoring case in the current culture. A result for another SKU, or a
        // second result for this one, still closes loading and is reported, but grants nothing.
        if (currentSkuInfo != null && !currentSkuInfo.HasResult && string.Equals(msg, currentSkuInfo.Sku, System.StringComparison.CurrentCultureIgnoreCase))
        {
            currentSkuInfo.HasResult = true;
            SkuType t = currentSkuInfo.Type;

            if (currentSkuInfo.Type == SkuType.Price)
            {
                // Only Price-type SKUs add diamonds here.
                AddDiamondsDialog.AddDiamonds(currentSkuInfo.Diamonds);
            }
        }


        Reg.PlatformAPI.ReportEvent("pay", "success", msg);
        Reg.EventDispatcher.DispatchEvent(AppEventType.PaymentSucceed, msg);
    }

    private void PaymentFailure(string msg)
    {
        LoadingDialog.EndLoading();
        if (currentSkuInfo != null && !currentSkuInfo.HasResult && string.Equals(msg, currentSkuInfo.Sku, System.StringComparison.CurrentCultureIgnoreCase))
        {
            currentSkuInfo.HasResult = true;
        }
        Reg.PlatformAPI.ReportEvent("pay", "fail", msg);
        Reg.EventDispatcher.DispatchEvent(AppEventType.PaymentFailed, msg);
    }

    private void OnPaymentRetry(AppEvent data)
    {
        DoPaymentAction();
    }
}
