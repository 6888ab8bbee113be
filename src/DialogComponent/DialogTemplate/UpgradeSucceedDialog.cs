/*
 * Plays a short pop-up animation that closes the dialog on its own and then runs the context's
 * callback. On open, one DOTween sequence fades the canvas group in while scaling it up, holds,
 * then fades it out while shrinking it. The sequence's completion handler calls CloseImmediate.
 * WillClose then invokes the callback, so the caller learns when the pop-up has finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSucceedDialog : DialogBase<UpgradeSucceedDialogContext>
{
    public UpgradeSucceedDialog()
    {
    }

    public override DialogType DialogType
    {
        get
        {
            return DialogType.UpgradeSucceedDialog;
        }
    }

    protected override void DoOpenAction()
    {
        Sequence greatJobTweener = DOTween.Sequence();
        greatJobTweener.Append(canvasGroup.DOFade(1f, 0.5f));
        greatJobTweener.Join(canvasGroup.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
        greatJobTweener.AppendInterval(0.5f);
        greatJobTweener.Append(canvasGroup.DOFade(0f, 0.5f));
        greatJobTweener.Join(canvasGroup.transform.DOScale(Vector3.one * 0.2f, 0.5f).SetEase(Ease.InBack));
        greatJobTweener.OnComplete(() =>
        {
            greatJobTweener.Kill(false);
            greatJobTweener = null;
        });
        // With 0.5 s in, a 0.5 s hold, 0.5 s out and this 1 s pause, the sequence completes about
        // 2.5 s after opening.
        greatJobTweener.AppendInterval(1f);
        greatJobTweener.OnComplete(() =>
        {
            CloseImmediate();
        });
    }

    protected override void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(0f, 0.1f)).
            OnComplete(DidClose);
    }

    /// <summary>
    /// Reports the dialog as not closable; the open sequence is what closes it.
    /// </summary>
    public override bool Closable()
    {
        return false;
    }

    protected override void WillClose()
    {
        base.WillClose();
        // The callback runs after the base close work, and only when both the context and its
        // callback are set.
        if (dialogContext != null && dialogContext.callback != null)
        {
            dialogContext.callback();
        }
    }
}
