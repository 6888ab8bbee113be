/*
 * Confirms quitting the game. Yes closes at once and quits the application. Close and play-on both
 * close with animation and differ only in the labels they log. Each choice is tracked in both the
 * behavior tracker and Firebase analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuitGameDialog : DialogBase<DialogContext>
{
	[SerializeField] private Button closeButton;
	[SerializeField] private Button yesButton;
	[SerializeField] private Button playOnButton;

	public override DialogType DialogType
	{
		get { return DialogType.QuitGameDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		// Each listener added here is removed in WillClose before the base close runs.
		closeButton.onClick.AddListener(OnCloseClicked);
		yesButton.onClick.AddListener(OnYesClicked);
		playOnButton.onClick.AddListener(OnPlayOnClicked);
	}

	protected override void WillClose()
	{
		closeButton.onClick.RemoveAllListeners();
		yesButton.onClick.RemoveAllListeners();
		playOnButton.onClick.RemoveAllListeners();
		base.WillClose();
	}

	/// <summary>
	/// Pops in over 0.3 s of unscaled time. It fades in and widens from 25% to full width at 30%
	/// height, then stretches to full height.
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
	/// Runs the open in reverse and calls DidClose when the whole sequence finishes.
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
		UserBehaviorUtil.TrackUserBehavior("quit_dialog", "close");
		FirebaseAnalyticsUtil.recordUserBehavior("Exit_close");
	}

	private void OnPlayOnClicked()
	{
		this.Close();
		UserBehaviorUtil.TrackUserBehavior("quit_dialog", "play_on");
		FirebaseAnalyticsUtil.recordUserBehavior("Exit_no");
	}

	private void OnYesClicked()
	{
		// The dialog is removed without its close tween before the quit request.
		CloseImmediate();
		Application.Quit();
		UserBehaviorUtil.TrackUserBehavior("quit_dialog", "quit");
		FirebaseAnalyticsUtil.recordUserBehavior("Exit_yes");
	}
}
