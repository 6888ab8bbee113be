/*
 * Flies a hint marker along an arched path from one position to another, spins and pulses it, then
 * destroys its GameObject. StartWith builds the whole timeline as one DOTween sequence. The path
 * and fade-in run together, the optional callback fires on arrival, and the marker scales up and
 * back. The sequence lasts about one second.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintAnim : MonoBehaviour
{
    public RectTransform MyTransform;

    [SerializeField]
    protected RectTransform containerTransform;
    [SerializeField]
    protected CanvasGroup canvasGroup;

    protected Sequence tweener;

    public void StartWith(Vector3 fromPosition, Vector3 toPosition, TweenCallback callback = null)
    {
        // The arch peak is the midpoint raised 1.5 units. The three control points are smoothed
        // into a point list that DOPath walks over 0.75 s.
        Vector3 middlePoint = (fromPosition + toPosition) * 0.5f;
		List<Vector3> points = PathGenerator.GetSmoothPoints(new Vector3[] { fromPosition, middlePoint + Vector3.up * 1.5f , toPosition}, 20);
        canvasGroup.alpha = 0;
        containerTransform.position = fromPosition;
        tweener = DOTween.Sequence();
		tweener.Append(containerTransform.DOPath(points.ToArray(), 0.75f, PathType.Linear, PathMode.Full3D, 10));
        tweener.Join(canvasGroup.DOFade(0.8f, 0.4f).SetDelay(0.1f));
        if (callback != null)
        {
            tweener.AppendCallback(callback);
        }
        // The callback fires at 0.75 s. The scale-up and the scale-down with fade to 0.6 then add
        // 0.25 s, for a 1.0 s total.
        tweener.Append(containerTransform.DOScale(new Vector3(1.25f, 1.25f, 1), 0.15f));
        Sequence shakeTweener = DOTween.Sequence();
        {
            shakeTweener.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 135, 0.2f, RotateMode.Fast));
            shakeTweener.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 135, 0.2f, RotateMode.Fast));
            shakeTweener.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 90, 0.15f, RotateMode.Fast));
        }
        // Inserted at time 0, the spin of 135 + 135 + 90 degrees makes one full turn in 0.55 s and
        // runs during the flight, not after it.
        tweener.Insert(0, shakeTweener);
        tweener.Append(containerTransform.DOScale(Vector3.one, 0.1f));
        tweener.Join(canvasGroup.DOFade(0.6f, 0.1f));
        tweener.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
