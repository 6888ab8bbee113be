using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The light that sweeps across the answer row on a correct word.
/// </summary>
public class DIYFlash : MonoBehaviour
{
    [SerializeField] private Image flashImage;

    [SerializeField] private float duration = 0.5f;

    private Sequence tweener;

    /// <summary>
    /// Sweeps from one anchored position to the other, as tall as the row.
    /// </summary>
    public void Play(Vector2 from, Vector2 to, float height, float delay)
    {
        tweener.Kill();
        RectTransform rt = flashImage.rectTransform;
        rt.anchoredPosition = from;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        UnityUtil.SetAlpha(flashImage, 1);
        flashImage.gameObject.SetActive(true);

        tweener = DOTween.Sequence();
        tweener.AppendInterval(delay)
            .Append(rt.DOAnchorPos(to, duration))
            .Append(flashImage.DOFade(0, 0.2f))
            .OnComplete(() => flashImage.gameObject.SetActive(false));
        tweener.SetUpdate(true);
    }

    private void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }
}
