/*
 * Drives a looping pointer-hand animation with a halo. One shared Sequence is kept in tweener, and
 * SetActive kills it before showing or hiding both images. Each Play method calls SetActive(true)
 * first, so two loops never run on the same images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HandAnim : MonoBehaviour
{
    [SerializeField]
    private Image hand;
    [SerializeField]
    private Image halo;

    Sequence tweener;


    public void SetActive(bool value)
    {
        tweener.Kill();
        tweener = null;

        hand.gameObject.SetActive(value);
        halo.gameObject.SetActive(value);
    }

    public void PlayHandMoveAnim(Vector3 clickPosition, Vector3 target)
    {
        SetActive(true);

        // The start and the target get the same (1, -1, 0) world offset, so the hand travels
        // exactly the click-to-target vector.
        target += new Vector3(1f, -1f, 0f);

        hand.transform.position = clickPosition + new Vector3(1f, -1f, 0f);
        hand.transform.localScale = Vector3.one;
        UnityUtil.SetAlpha(hand, 1f);
        // Set after the hand's world position, so the (-75, 72) anchored offset is measured from
        // the hand's new spot.
        halo.rectTransform.anchoredPosition = hand.rectTransform.anchoredPosition + new Vector2(-75f, 72f);
        halo.transform.localScale = Vector3.zero;
        UnityUtil.SetAlpha(halo, 1f);

        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.2f);
        tweener.AppendCallback(() => {
            UnityUtil.SetAlpha(hand, 1f);
            });
        tweener.Append(halo.transform.DOScale(Vector3.one * 1f, 0.4f));
        tweener.Join(halo.DOFade(0f, 0.4f));
        tweener.Join(hand.transform.DOMove(target, 1f));
        tweener.Append(hand.DOFade(0f, 0.2f));
        // One loop lasts 0.2 + 1 + 0.2 = 1.4 s: the wait, the halo burst joined with the 1 s move,
        // then the hand fade; -1 repeats it until killed.
        tweener.SetLoops(-1);
    }

    public void PlayHandClickAnim(Vector3 clickPosition)
    {
        SetActive(true);

        hand.transform.position = clickPosition + new Vector3(1f, -1f, 0f);
        UnityUtil.SetAlpha(hand, 1f);
        halo.rectTransform.anchoredPosition = hand.rectTransform.anchoredPosition + new Vector2(-75f, 72f);
        halo.transform.localScale = Vector3.zero;
        UnityUtil.SetAlpha(halo, 1f);

        tweener = DOTween.Sequence();
        // One loop lasts 0.8 s: the hand presses down to 0.9 scale, then returns to 1 while the
        // halo grows and fades.
        tweener.Append(hand.transform.DOScale(Vector3.one * 0.9f, 0.4f));
        tweener.Append(halo.transform.DOScale(Vector3.one * 1f, 0.4f));
        tweener.Join(halo.DOFade(0f, 0.4f));
        tweener.Join(hand.transform.DOScale(Vector3.one, 0.4f));
        tweener.SetLoops(-1);
    }
}
