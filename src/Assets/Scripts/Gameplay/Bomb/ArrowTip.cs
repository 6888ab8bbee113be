/*
 * Bobs an arrow image between anchored Y 35 and 25 in an endless loop. PlayAnim builds the
 * sequence only when none exists, and StopAnim kills it and sets the arrow back to Y 25.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArrowTip : MonoBehaviour
{
    [SerializeField]
    private Image barImage;

    [SerializeField]
    private Image arrowImage;

    private Sequence tweener;

    private void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void PlayAnim()
    {
        if(this.tweener == null)
        {
            this.tweener = DOTween.Sequence();
            this.tweener
                .Append(arrowImage.rectTransform.DOAnchorPosY(35, 0.25f))
                .Append(arrowImage.rectTransform.DOAnchorPosY(25, 0.25f))
                .SetLoops(-1);
        }
    }

    public void StopAnim()
    {
        tweener.Kill();
        tweener = null;

        // Y 25 is where each loop ends, so the arrow rests at its lower point.
        arrowImage.rectTransform.anchoredPosition = new Vector2(arrowImage.rectTransform.anchoredPosition.x, 25);
    }
}
