/*
 * Blinks the input cursor with a looping half-second fade. StartAnim restarts the loop at full
 * alpha, StopAnim kills it and hides the image, and destroying the object kills it too.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 輸入游標: blinks on the next empty preview cell.
/// </summary>
public class Cursor : MonoBehaviour {
    [SerializeField]
    private Image cursorImage = null;

    private Tweener tweener;

    public void SetAlpha(float alpha)
    {
        UnityUtil.SetAlpha(cursorImage, alpha);
    }

    public void StartAnim()
    {
        tweener.Kill();
        SetAlpha(1);
        tweener = cursorImage.DOFade(0, 0.5f);
        // A loop count of -1 with Yoyo fades out and back without end, until StopAnim or Dispose
        // kills it.
        tweener.SetLoops(-1, LoopType.Yoyo);
    }

    public void StopAnim()
    {
        tweener.Kill();
        tweener = null;
        SetAlpha(0);
    }

    public void Dispose()
    {
        tweener.Kill();
        tweener = null;
    }

    private void OnDestroy()
    {
        Dispose();
    }
}
