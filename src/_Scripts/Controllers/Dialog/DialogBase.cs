/*
 * Base behaviour for pop-up dialogs, driving their lifecycle and reporting it to whoever
 * subscribes to the three callbacks. Initialize prepares the canvas and remembers the view's
 * scale; OnOpen fires the opened callback and plays a fade-and-scale-in sequence. Close and
 * OnReplace fire their own callback, then play a fade-and-shrink sequence whose completion calls
 * DidClose. DidClose clears every callback and destroys the game object. CloseImmediate skips the
 * animation, and Dispose only clears callbacks and runs WillClose, leaving the object alive.
 */
using DG.Tweening;
using System;
using UnityEngine;

public abstract class DialogBase : MonoBehaviour {

	/// <summary>
	/// Invoked with this dialog from OnOpen; the dialog manager subscribes here to raise its opened
	/// event.
	/// </summary>
	public Action<DialogBase> OnOneDialogOpenedCallback;
	public Action<DialogBase> OnOneDialogClosedCallback;
	/// <summary>
	/// Fired by OnReplace instead of the closed callback, so a listener can drop the dialog without
	/// treating it as an ordinary close.
	/// </summary>
	public Action<DialogBase> OnOneDialogReplacedCallback;

	[SerializeField]
	protected string sortingLayerName;

	[SerializeField]
	protected GameObject mainPanel;

	[SerializeField]
	protected CanvasGroup canvasGroup;

	[SerializeField]
	protected RectTransform viewRectTransform;

	/// <summary>
	/// Scale the view grows back to when opening, captured in Initialize before any animation
	/// changes it.
	/// </summary>
	protected Vector3 originViewScaleValue;

	protected Sequence tweener;

	public abstract DialogType DialogType { get; }

	public virtual void Initialize(DialogContext context) {
		// Assumes a Canvas component sits on the same object as this script.
		var canvas = gameObject.GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;
		// An empty or unset serialized layer falls back to the "UI" sorting layer.
		if (string.IsNullOrEmpty(sortingLayerName)) {
			canvas.sortingLayerName = "UI";
		} else {
			canvas.sortingLayerName = sortingLayerName;
		}
		if (null != viewRectTransform) {
			originViewScaleValue = viewRectTransform.localScale;
		} else {
			originViewScaleValue = Vector3.one;
		}
		// Lets this object and its children run an optional OnCreate method once setup is done;
		// none is required.
		BroadcastMessage("OnCreate", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnOpen() {
		if (OnOneDialogOpenedCallback != null) {
			OnOneDialogOpenedCallback(this);
		}
		DoOpenAction();
	}

	public virtual bool ShouldCloseOnEscape() {
		return true;
	}

	public virtual bool Closable() {
		return true;
	}

	public virtual void OnRestore() {
	}

	public virtual void OnHide() {
	}

	public virtual void OnReplace() {
		// Runs the subclass hook before the manager is told, so the dialog still holds its state
		// while WillClose runs.
		WillClose ();
		if (OnOneDialogReplacedCallback != null) {
			OnOneDialogReplacedCallback(this);
		}
		DoCloseAction ();
	}

	public virtual void OnClose() {
		Close ();
	}

	protected void Close() {
		WillClose ();
		if (OnOneDialogClosedCallback != null) {
			OnOneDialogClosedCallback (this);
		}

		DoCloseAction ();
	}

	/// <summary>
	/// Same notifications as Close, but DidClose runs straight away, so the object is destroyed
	/// without the closing animation.
	/// </summary>
	public virtual void CloseImmediate() {
		WillClose ();
		if (OnOneDialogClosedCallback != null) {
			OnOneDialogClosedCallback (this);
		}

		DidClose ();
	}

	protected virtual void WillClose() {
	}

	public virtual void OnEscapeClose() {
		OnClose ();
	}

	/// <summary>
	/// Reached when the closing sequence completes, or directly from CloseImmediate. Removing every
	/// callback here means a destroyed dialog can no longer call back into the manager.
	/// </summary>
	protected virtual void DidClose() {
		tweener.Kill ();
		tweener = null;
		if (OnOneDialogOpenedCallback != null) {
			OnOneDialogOpenedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogOpenedCallback, OnOneDialogOpenedCallback);
			OnOneDialogOpenedCallback = null;
		}
		if (OnOneDialogClosedCallback != null) {
			OnOneDialogClosedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogClosedCallback, OnOneDialogClosedCallback);
			OnOneDialogClosedCallback = null;
		}
		if (OnOneDialogReplacedCallback != null) {
			OnOneDialogReplacedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogReplacedCallback, OnOneDialogReplacedCallback);
			OnOneDialogReplacedCallback = null;
		}
		DestroySelf ();
	}

	protected virtual void DoOpenAction() {
		canvasGroup.alpha = 0;
		// Scale (0,0,1) hides the view so it can grow back to its original scale.
		viewRectTransform.localScale = Vector3.forward;

		// The fade lasts 0.15s, and the joined scale runs 0.5s with an OutBack overshoot, so the
		// sequence ends after 0.5s. SetUpdate(true) makes it ignore Time.timeScale, so it still
		// plays while the game is paused.
		tweener = DOTween
		.Sequence()
		.Append(canvasGroup.DOFade(1, 0.15f))
		.Join(viewRectTransform.DOScale(originViewScaleValue, 0.5f)
					.SetEase(Ease.OutBack))
		.SetUpdate(true);
	}

	protected virtual void DoCloseAction() {
		// The 0.1s fade and the joined 0.15s shrink run together. OnComplete fires DidClose once
		// the whole 0.15s sequence ends, and SetUpdate(true) makes it ignore Time.timeScale.
		tweener = DOTween
							.Sequence()
							.Append(canvasGroup.DOFade (0, 0.1f))
							.OnComplete(DidClose)
							.Join( viewRectTransform.DOScale (0, 0.15f) )
							.SetUpdate(true);
	}

	void DestroySelf() {
		if (null != gameObject) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Some cleanup work you could do here.
	/// For example, safely remove delegates used by the dialog.
	/// </summary>
	public virtual void Dispose() {
		// Same callback clearing as DidClose, but the object is neither animated nor destroyed
		// here.
		if (OnOneDialogOpenedCallback != null) {
			OnOneDialogOpenedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogOpenedCallback, OnOneDialogOpenedCallback);
			OnOneDialogOpenedCallback = null;
		}
		if (OnOneDialogClosedCallback != null) {
			OnOneDialogClosedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogClosedCallback, OnOneDialogClosedCallback);
			OnOneDialogClosedCallback = null;
		}
		if (OnOneDialogReplacedCallback != null) {
			OnOneDialogReplacedCallback = (Action<DialogBase>)Delegate.RemoveAll(OnOneDialogReplacedCallback, OnOneDialogReplacedCallback);
			OnOneDialogReplacedCallback = null;
		}
		WillClose ();
	}
}
