/*
 * Shows a short message that closes itself after 1.5 s. Each UpdateToast replaces the text and
 * callback and restarts the timer. Opening widens the view while fading it in, then grows it to
 * full height. Closing reverses this, calls DidClose, and then runs the stored callback once.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Toast : DialogBase
{
    [SerializeField]
    Text toastText;

    Action dismissCallback;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.Toast;
        }
    }

    const float DefaultAutoDismissDuration = 1.5f;

    Coroutine coroutine;

    /// <summary>
    /// A callback set by an earlier call is replaced here and never runs.
    /// </summary>
    public void UpdateToast(string toast, Action callback = null)
    {
        toastText.text = toast;
        dismissCallback = callback;

        StartAutoDismiss(DefaultAutoDismissDuration);
    }

    void StartAutoDismiss(float dismissTime)
    {
        // Stops the previous timer, so only the latest message's timer can close the toast.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = StartCoroutine(AutoDismiss(dismissTime));
    }

    IEnumerator AutoDismiss(float dismissTime)
    {
        // WaitForSeconds uses scaled time, unlike the tweens set to unscaled time. With
        // Time.timeScale at 0, the toast never dismisses itself.
        yield return new WaitForSeconds(dismissTime);
        coroutine = null;
        Close();
    }

    protected override void DoOpenAction()
    {
        SoundHelper.Illegal();

        canvasGroup.alpha = 0f;
        // Starts squashed at 0.25 by 0.3. The first 0.15 s reaches full width while fading in, and
        // the next 0.15 s reaches full height.
        viewRectTransform.localScale = new Vector3(0.25f, 0.3f, 1f);
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1f, 0.15f));
        tweener.Join(viewRectTransform.DOScale(new Vector3(1f, 0.3f, 1f), 0.15f));
        tweener.Append(viewRectTransform.DOScale(Vector3.one, 0.15f));
        tweener.SetUpdate(true);
    }

    protected override void DoCloseAction()
    {
        // Kills the open tween, without completing it, so it cannot keep scaling while the close
        // tween runs.
        tweener.Kill(false);
        tweener = null;
        tweener = DOTween.Sequence();
        tweener.Join(viewRectTransform.DOScale(new Vector3(1f, 0.3f, 1f), 0.15f));
        tweener.Append(canvasGroup.DOFade(0f, 0.15f));
        tweener.Join(viewRectTransform.DOScale(new Vector3(0.25f, 0.3f), 0.15f));
        tweener.OnComplete(() =>
        {
            DidClose();

            // The callback is taken and cleared before it runs, so a callback that calls
            // UpdateToast keeps its new callback.
            Action callback = dismissCallback;
            dismissCallback = null;
            if (callback != null)
            {
                callback();
                callback = null;
            }
        });
        tweener.SetUpdate(true);
    }
}
