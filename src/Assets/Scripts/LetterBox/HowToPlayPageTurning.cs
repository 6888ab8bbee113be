/*
 * Pages a horizontally laid-out how-to-play strip by swipe or by buttons. The 1-based CurIndex is
 * clamped to 1..lightDots.Length. Every change slides content to that page, lights the matching
 * dot and dispatches WhichHowToPlayAnimToPlay with the zero-based page number.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Reg;
public class HowToPlayPageTurning : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private Image[] lightDots;

    private MoveDirection direction;
    private float startPointX;
    private float endPointX;

    private int CurIndex = 1;
    public enum MoveDirection
    {
        None,
        Left,
        Right
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // Press and release both pass the pointer through WorldToScreenPoint, so the start and end
        // values share the converted scale that the 20000 threshold is compared in.
        Vector2 startPoint = Camera.main.WorldToScreenPoint(Input.mousePosition);
        startPointX = startPoint.x;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        Vector2 endPoint = Camera.main.WorldToScreenPoint(Input.mousePosition);
        endPointX = endPoint.x;
        float pointOffsetX = endPointX - startPointX;
        // A release within the threshold sets None. MoveToNext still runs, re-sliding to the
        // current page and re-sending the event.
        if (Mathf.Abs(pointOffsetX) > 20000)
        {
            if (pointOffsetX > 0)
            {
                direction = MoveDirection.Right;
            }
            else if (pointOffsetX < 0)
            {
                direction = MoveDirection.Left;
            }
        }
        else
        {
            direction = MoveDirection.None;
        }
        MoveToNext();
    }

    void MoveToNext()
    {
        // A leftward swipe advances to the next page and a rightward one goes back, the same
        // mapping as OnLeftButtonClicked and OnRightButtonClicked.
        if (direction == MoveDirection.Left)
        {
            if (CurIndex < lightDots.Length)
            {
                CurIndex++;
            }
        }
        else if (direction == MoveDirection.Right)
        {
            if (CurIndex > 1)
            {
                CurIndex--;
            }
        }
        Debug.Log((CurIndex - 0.5f) * -842);
        // Page p sits at x = (p - 0.5) * -842: page 1 at -421 and page 2 at -1263, so pages are
        // 842 units apart.
        content.DOLocalMoveX((CurIndex - 0.5f) * -842, 0.5f);

        foreach (var d in lightDots)
        {
            d.gameObject.SetActive(false);
        }

        lightDots[CurIndex - 1].gameObject.SetActive(true);
        EventDispatcher.DispatchEvent(AppEventType.WhichHowToPlayAnimToPlay, CurIndex - 1);
    }

    public void OnLeftButtonClicked()
    {
        if (CurIndex < lightDots.Length)
        {
            CurIndex++;
        }
        content.DOLocalMoveX((CurIndex - 0.5f) * -842, 0.5f);
        foreach (var d in lightDots)
        {
            d.gameObject.SetActive(false);
        }
        lightDots[CurIndex - 1].gameObject.SetActive(true);
        EventDispatcher.DispatchEvent(AppEventType.WhichHowToPlayAnimToPlay, CurIndex - 1);
    }

    public void OnRightButtonClicked()
    {
        if (CurIndex > 1)
        {
            CurIndex--;
        }
        content.DOLocalMoveX((CurIndex - 0.5f) * -842, 0.5f);
        foreach (var d in lightDots)
        {
            d.gameObject.SetActive(false);
        }
        lightDots[CurIndex - 1].gameObject.SetActive(true);
        EventDispatcher.DispatchEvent(AppEventType.WhichHowToPlayAnimToPlay, CurIndex - 1);
    }
}
