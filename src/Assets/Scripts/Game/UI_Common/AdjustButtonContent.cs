/*
 * Gives a UI element a pressed look: on pointer down it slides content and every entry of contents
 * down by contentMoveOffset local units over 0.1 seconds with DOTween. On release or exit it
 * slides them back up. movedDown pairs each down move with exactly one up move, so a release after
 * the pointer has already left does not move anything twice.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class AdjustButtonContent : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler
{
    public GameObject content;
    public GameObject[] contents;
    /// <summary>
    /// Distance in local units for both directions.
    /// </summary>
    public float contentMoveOffset = 6;
    private bool movedDown;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!movedDown)
        {
            MoveDown();
            movedDown = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (movedDown) 
        {
            MoveUp();
            movedDown = false;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (movedDown) 
        {
            MoveUp();
            movedDown = false;
        }
    }

    void MoveDown()
    {
        if (content != null)
        {
            // Completing any running tween before reading localPosition makes the move start from
            // the finished position. Without it, quick presses would read a mid-tween y and the
            // content would drift.
            content.transform.DOKill(true);
            content.transform.DOLocalMoveY(content.transform.localPosition.y - contentMoveOffset, 0.1f);
        }
        
        if (contents != null)
        {
            foreach (var c in contents)
            {
                if (c != null)
                {
                    c.transform.DOKill(true);
                    c.transform.DOLocalMoveY(c.transform.localPosition.y - contentMoveOffset, 0.1f);
                }
            }
        }
    }
    void MoveUp()
    {
        if (content != null)
        {
            content.transform.DOKill(true);
            content.transform.DOLocalMoveY(content.transform.localPosition.y + contentMoveOffset, 0.1f);
        }
        
        if (contents != null)
        {
            foreach (var c in contents)
            {
                if (c != null)
                {
                    c.transform.DOKill(true);
                    c.transform.DOLocalMoveY(c.transform.localPosition.y + contentMoveOffset, 0.1f);
                }
            }
        }
    }
}
