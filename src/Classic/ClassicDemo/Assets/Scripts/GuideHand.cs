/*
 * Shows a pointing hand that fades in to 0.8 alpha, then loops a small press motion until
 * StopGuide hides it. Initialize must run first, since both ShowGuide and StopGuide use the cached
 * Image.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideHand : MonoBehaviour
{
    public RectTransform MyRectTransform;

    Image img;
    public virtual void Initialize()
    {
        img = this.gameObject.GetComponent<Image>();
    }

    public virtual void Dispose()
    {
        if (this.tweener != null)
        {
            this.tweener.Kill();
            this.tweener = null;
        }
    }

    public void ShowGuide()
    {
        StopGuide();
        UnityUtil.SetAlpha(img, 0);
        this.gameObject.SetActive(true);
        MyRectTransform.localScale = 0.8f * Vector3.one;
        // The press loop starts only once the fade-in finishes.
        img.DOFade(0.8f, 0.2f).OnComplete(this.StartLoop);
    }

    void StartLoop()
    {
        // Each press moves 0.1 world units left and up while shrinking, then returns to the stored
        // position.
        Vector3 pos = MyRectTransform.position;
        Vector3 newPos = new Vector3(pos.x - 0.1f, pos.y + 0.1f, pos.z);
        tweener = DOTween.Sequence();
        tweener.Append(MyRectTransform.DOMove(newPos, 0.1f));
        tweener.Append(MyRectTransform.DOScale(0.7f, 0.1f));
        tweener.AppendInterval(0.2f);
        tweener.Append(MyRectTransform.DOScale(0.8f, 0.1f));
        tweener.Append(MyRectTransform.DOMove(pos, 0.1f));
        tweener.AppendInterval(0.5f);
        // Loops forever, and SetUpdate(true) makes it ignore Time.timeScale.
        tweener.SetLoops(-1, LoopType.Restart).SetUpdate(true);
    }

    /// <summary>
    /// Kills both the loop and any fade on the image before hiding the object.
    /// </summary>
    public void StopGuide()
    {
        if (this.tweener != null)
        {
            this.tweener.Kill();
            this.tweener = null;
        }
        img.DOKill();
        this.gameObject.SetActive(false);
    }

    Sequence tweener;
}
