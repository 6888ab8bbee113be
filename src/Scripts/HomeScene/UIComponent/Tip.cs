/*
 * Fades a message in over 0.2 s, keeps it for 5 s, then hides it. While one is showing, later
 * messages are ignored until Hide clears the sequence; an empty message hides at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Tip : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text messageText;

    private Sequence tweener;
    
    public void ShowMessage(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            Hide();
            return;
        }

        if (null == tweener)
        {
            canvasGroup.alpha = 0;
            messageText.text = message;
            gameObject.SetActive(true);

            tweener = DOTween.Sequence();
            tweener.Append(canvasGroup.DOFade(1, 0.2f));
            tweener.AppendInterval(5);
            tweener.OnComplete(() =>
            {
                Hide();
            });
        }
    }

    public void Hide()
    {
        tweener.Kill();
        // Clearing tweener lets the next ShowMessage start a new sequence.
        tweener = null;

        gameObject.SetActive(false);
    }
}
