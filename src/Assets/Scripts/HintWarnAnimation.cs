/*
 * Every 10 seconds of scaled time, plays a hint that wobbles the object, bobs it up 10 units and
 * back, and flashes lightImage. All three parts are joined into one Sequence, so they run together
 * for about one second. ResetCurrentTime restarts the wait, which lets callers delay the next
 * hint.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HintWarnAnimation : MonoBehaviour
{
    private Sequence tweener;

    private Sequence tweenerDoRotate;

    private Sequence tweenerDoYMove;

    private Sequence lightTweener;

    [SerializeField]
    private Image lightImage;

    private float currentTime;

    private float waitTime = 10f;

    void DoHintAnim()
    {
        // Kill first
        tweener.Kill();
        tweener = null;

        // get new sequence
        tweener = DOTween.Sequence();

        tweenerDoRotate = DOTween.Sequence();
        tweenerDoRotate.Append(transform.DOLocalRotate(new Vector3(0, 0, 15), 0.2f));
        // Swings to 15, -12, 9, -6 and then 0 degrees, 0.2 seconds each, for 1 second in total.
        tweenerDoRotate.Append(transform.DOLocalRotate(new Vector3(0, 0, -15 + 3), 0.2f));
        tweenerDoRotate.Append(transform.DOLocalRotate(new Vector3(0, 0, 9), 0.2f));
        tweenerDoRotate.Append(transform.DOLocalRotate(new Vector3(0, 0, -9 + 3), 0.2f));
        tweenerDoRotate.Append(transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
        tweener.Append(tweenerDoRotate);

        tweenerDoYMove = DOTween.Sequence();
        // The base Y is read when the sequence is built, so the bob returns to wherever the object
        // sits at that moment.
        tweenerDoYMove.Append(transform.DOLocalMoveY(transform.localPosition.y + 10, 0.5f));
        tweenerDoYMove.Append(transform.DOLocalMoveY(transform.localPosition.y, 0.5f));
        tweener.Join(tweenerDoYMove);

        lightTweener = DOTween.Sequence();
        lightTweener.Append(lightImage.DOFade(1f, 0.2f));
        lightTweener.Append(lightImage.DOFade(0.5f, 0.2f));
        lightTweener.Append(lightImage.DOFade(1f, 0.2f));
        lightTweener.Append(lightImage.DOFade(0.5f, 0.2f));
        // Flashes between full and half alpha and ends fully transparent.
        lightTweener.Append(lightImage.DOFade(0f, 0.2f));
        tweener.Join(lightTweener);
    }

    void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void ResetCurrentTime()
    {
        currentTime = 0;
    }

    void Update()
    {
        if (currentTime < waitTime)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            // Reset before playing, so the next hint comes 10 seconds after this one starts.
            currentTime = 0;
            DoHintAnim();
        }
    }
}
