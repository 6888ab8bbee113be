/*
 * Slides a RectTransform in from an offset position and back out, along one axis. Awake saves the
 * resting coordinate (x for Left/Right, y for Bottom/Top) in originValue and moves the element
 * length units to the chosen side at once. Show and Dismiss then animate relative to that saved
 * value, so Awake must run while the element is at rest. Only one sequence is kept; each Show or
 * Dismiss kills the previous one before building its own.
 */
using UnityEngine;
using DG.Tweening;

public class MoveAnimation : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
        Bottom,
        Top
    }

    /// <summary>
    /// Optional; if left unset, the RectTransform on this object is used.
    /// </summary>
    [SerializeField]
    private RectTransform myTransform;
    public Direction direction;
    /// <summary>
    /// length is the hidden offset, distance the overshoot past rest, and delayTime the total
    /// duration of both Show and Dismiss.
    /// </summary>
    public float length = 190;
    public float distance = 30;
    public float delayTime = 0.4f;

    private float originValue;

    private Sequence sequence;

    void Awake()
    {

            if (null == myTransform)
            {
                myTransform = GetComponent<RectTransform>();
            }
        // For example, Left with a rest x of 0 and length 190 starts the element at x = -190.
        switch (direction)
        {
            case Direction.Left:
                {
                    originValue = myTransform.anchoredPosition.x;
                    myTransform.anchoredPosition = new Vector2(originValue - length, myTransform.anchoredPosition.y);
                }
                break;
            case Direction.Right:
                {
                    originValue = myTransform.anchoredPosition.x;
                    myTransform.anchoredPosition = new Vector2(originValue + length, myTransform.anchoredPosition.y);
                }
                break;
            case Direction.Bottom:
                {
                    originValue = myTransform.anchoredPosition.y;
                    myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x, originValue - length);
                }
                break;
            case Direction.Top:
                {
                    originValue = myTransform.anchoredPosition.y;
                    myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x, originValue + length);
                }
                break;
        }
    }

    void OnDestroy()
    {
        // Stops the tween from touching this transform after the object is destroyed.
        sequence.Kill();
        sequence = null;
    }

    public void Show()
    {
        // Killing first stops a running Show or Dismiss from fighting over the same position.
        sequence.Kill();
        sequence = null;
        sequence = DOTween.Sequence();
        switch (direction)
        {
            case Direction.Left:
                {
                    // Snaps to the hidden offset, overshoots over half of delayTime, comes back
                    // past rest by a third of the overshoot in a quarter, then settles in the last
                    // quarter. With the defaults the path is -190, +30 (0.2 s), -10 (0.1 s), 0
                    // (0.1 s), 0.4 s in total.
                    sequence.Append(myTransform.DOAnchorPosX(originValue - length, 0));
                    sequence.Append(myTransform.DOAnchorPosX(originValue + distance, delayTime / 4 * 2).SetEase(Ease.OutQuart));
                    sequence.Append(myTransform.DOAnchorPosX(originValue - distance / 3, delayTime / 4).SetEase(Ease.InOutCubic));
                    sequence.Append(myTransform.DOAnchorPosX(originValue, delayTime / 4).SetEase(Ease.InQuad));
                }
                break;
            case Direction.Right:
                {
                    // Mirror of Left: the element comes from the positive side, so the overshoot
                    // goes negative.
                    sequence.Append(myTransform.DOAnchorPosX(originValue + length, 0));
                    sequence.Append(myTransform.DOAnchorPosX(originValue - distance, delayTime / 4 * 2).SetEase(Ease.OutQuart));
                    sequence.Append(myTransform.DOAnchorPosX(originValue + distance / 3, delayTime / 4).SetEase(Ease.InOutCubic));
                    sequence.Append(myTransform.DOAnchorPosX(originValue, delayTime / 4).SetEase(Ease.InQuad));
                }
                break;
            case Direction.Bottom:
                {
                    // Same path as Left, on the y axis.
                    sequence.Append(myTransform.DOAnchorPosY(originValue - length, 0));
                    sequence.Append(myTransform.DOAnchorPosY(originValue + distance, delayTime / 4 * 2).SetEase(Ease.OutQuart));
                    sequence.Append(myTransform.DOAnchorPosY(originValue - distance / 3, delayTime / 4).SetEase(Ease.InOutCubic));
                    sequence.Append(myTransform.DOAnchorPosY(originValue, delayTime / 4).SetEase(Ease.InQuad));
                }
                break;
            case Direction.Top:
                {
                    sequence.Append(myTransform.DOAnchorPosY(originValue + length, 0));
                    sequence.Append(myTransform.DOAnchorPosY(originValue - distance, delayTime / 4 * 2).SetEase(Ease.OutQuart));
                    sequence.Append(myTransform.DOAnchorPosY(originValue + distance / 3, delayTime / 4).SetEase(Ease.InOutCubic));
                    sequence.Append(myTransform.DOAnchorPosY(originValue, delayTime / 4).SetEase(Ease.InQuad));
                }
                break;
        }
    }

    public void Dismiss(TweenCallback callback = null)
    {
        sequence.Kill();
        sequence = null;
        sequence = DOTween.Sequence();
        switch (direction)
        {
            case Direction.Left:
                {
                    // Returns to the same hidden offset Awake used, over the full delayTime with
                    // the default ease and no overshoot.
                    sequence.Append(myTransform.DOAnchorPosX(originValue - length, delayTime));
                }
                break;
            case Direction.Right:
                {
                    sequence.Append(myTransform.DOAnchorPosX(originValue + length, delayTime));
                }
                break;
            case Direction.Bottom:
                {
                    sequence.Append(myTransform.DOAnchorPosY(originValue - length, delayTime));
                }
                break;
            case Direction.Top:
                {
                    sequence.Append(myTransform.DOAnchorPosY(originValue + length, delayTime));
                }
                break;
        }

        // A later Show, Dismiss or OnDestroy kills the sequence without completing it, and in that
        // case the callback never runs.
        if (callback != null)
        {
            sequence.OnComplete(callback);
        }
    }
}
