/*
 * Tells the player a payment failed and offers a retry, a support contact or closing. Retry closes
 * at once and raises a PaymentRetry event. Support opens the contact flow without closing the
 * dialog.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PaymentFailedDialog : DialogBase<DialogContext>
{
	[SerializeField] private Button retryButton;
	[SerializeField] private Button supportButton;
	[SerializeField] private Button closeButton;

	public override DialogType DialogType
	{
		get { return DialogType.PaymentFailedDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		closeButton.onClick.AddListener(OnCloseClicked);
		retryButton.onClick.AddListener(OnRetryClicked);
		supportButton.onClick.AddListener(OnSupportClicked);
	}

	protected override void WillClose()
	{
		closeButton.onClick.RemoveAllListeners();
		retryButton.onClick.RemoveAllListeners();
		supportButton.onClick.RemoveAllListeners();
		base.WillClose();
	}

	/// <summary>
	/// Opens in two 0.15 s steps. First it fades in while widening from 25% to full width at 30%
	/// height, then it grows to full height. SetUpdate(true) runs the sequence on unscaled time, so
	/// it still plays when time scale is zero.
	/// </summary>
	protected override void DoOpenAction()
	{
		canvasGroup.alpha = 0;
		viewRectTransform.localScale = new Vector3(originViewScaleValue.x * 0.25f, originViewScaleValue.y * 0.3f, originViewScaleValue.z);
		tweener = DOTween.Sequence();
		tweener.Append(canvasGroup.DOFade(1, 0.15f));
		tweener.Join(viewRectTransform.DOScale(new Vector3(originViewScaleValue.x, originViewScaleValue.y * 0.3f, originViewScaleValue.z), 0.15f));
		tweener.Append(viewRectTransform.DOScale(originViewScaleValue, 0.15f));
		tweener.SetUpdate(true);
	}

	/// <summary>
	/// Reverses the open: it flattens to 30% height, then fades out while narrowing to 25% width.
	/// DidClose fires when the whole sequence completes.
	/// </summary>
	protected override void DoCloseAction()
	{
		tweener = DOTween.Sequence();
		tweener.Append(viewRectTransform.DOScale(new Vector3(originViewScaleValue.x, originViewScaleValue.y * 0.3f, originViewScaleValue.z), 0.15f));
		tweener.Append(canvasGroup.DOFade(0, 0.15f)).OnComplete(DidClose);
		tweener.Join(viewRectTransform.DOScale(new Vector3(originViewScaleValue.x * 0.25f, originViewScaleValue.y * 0.3f, originViewScaleValue.z), 0.15f));
		tweener.SetUpdate(true);
	}

	private void OnCloseClicked()
	{
		this.Close();
		SoundHelper.Button();
	}

	private void OnRetryClicked()
	{
		CloseImmediate();
		SoundHelper.Button();
		EventDispatcher.DispatchEvent(AppEventType.PaymentRetry);
	}

	private void OnSupportClicked()
	{
		SoundHelper.Button();
		PlatformAPI.ContactUs();
	}
}
