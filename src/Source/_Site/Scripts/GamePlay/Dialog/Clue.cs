/*
 * Shows a short message toast that pops open, stays 1.5 seconds and then closes itself with a
 * reverse squash-and-fade animation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClueDialogContext : DialogContext
{
    /// <summary>
    /// The null is cast so that the MessageTracking base constructor overload is chosen.
    /// </summary>
    public ClueDialogContext(string message) : base((MessageTracking)null)
    {
        Message = message;
    }

    public string Message { get; private set; }
}

public class Clue : DialogBase<ClueDialogContext>
{
    [SerializeField]
    private Text clueText;

    private const float DefaultAutoDismissDuration = 1.5f;

    public override DialogType DialogType
    {
        get { return DialogType.Clue; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        clueText.text = dialogContext.Message;
        // The timer starts as soon as the text is set, so Close is called without any user input.
        StartCoroutine(AutoDismiss(DefaultAutoDismissDuration));
    }

    private IEnumerator AutoDismiss(float dismissTime)
    {
        yield return new WaitForSeconds(dismissTime);
        Close();
    }

    protected override void DoOpenAction()
    {
        canvasGroup.alpha = 0;
        viewRectTransform.localScale = new Vector3(0.25f, 0.3f, 1.0f);
        tweener = DOTween.Sequence();
        // Fades in while widening from quarter width to full width at 30% height, then grows to
        // full height. SetUpdate(true) runs it on unscaled time.
        tweener.Append(canvasGroup.DOFade(1.0f, 0.15f));
        tweener.Join(viewRectTransform.DOScale(new Vector3(1.0f, 0.3f, 1.0f), 0.15f));
        tweener.Append(viewRectTransform.DOScale(Vector3.one, 0.15f));
        tweener.SetUpdate(true);
    }

    protected override void DoCloseAction()
    {
        // Stops the open animation if it is still running before the close animation starts.
        tweener.Kill();
        tweener = null;
        tweener = DOTween.Sequence();
        tweener.Join(viewRectTransform.DOScale(new Vector3(1.0f, 0.3f, 1.0f), 0.15f));
        // DidClose is tied to the fade, so closing completes once the panel is invisible.
        tweener.Append(canvasGroup.DOFade(0.0f, 0.15f)).OnComplete(DidClose);
        tweener.Join(viewRectTransform.DOScale(new Vector3(0.25f, 0.3f), 0.15f));
        tweener.SetUpdate(true);
    }
}
