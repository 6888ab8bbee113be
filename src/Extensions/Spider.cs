/*
 * Drives a tappable sprite that moves in two stages, with a line image stretched each frame from
 * it to the first target. A tap in state 0 slides it to moveToTrans and hides the line; a tap in
 * state 1 turns it 90 degrees and slides it to moveOverTrans; later taps do nothing. The
 * next-level event resets it to moveFromTrans in state 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Spider : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private Transform moveToTrans;
    [SerializeField]
    private Transform moveFromTrans;
    [SerializeField]
    private Transform moveOverTrans;
    [SerializeField]
    private Animator ani;
    [SerializeField]
    private Image SpiderLine;

    /// <summary>
    /// True while a move tween runs, so taps mid-move are ignored.
    /// </summary>
    private bool OnMove;
    /// <summary>
    /// 0 before the first move, 1 after it, 2 after the second; the switch has no case for 2, so
    /// taps stop there.
    /// </summary>
    private int state;

    private void OnEnable()
    {
        // The listener is named by the string "Reset", matching the method below; it is active
        // only while the object is enabled.
        Reg.EventDispatcher.AddEventListener(AppEventType.NextLevelClick, "Reset", this);
    }

    private void OnDisable()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.NextLevelClick, "Reset", this);
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnMove)
        {
            return;
        }
        Debug.Log("there");
        switch (state)
        {
            case 0:
                OnMove = true;
                transform.DOMove(moveToTrans.position, 2).SetEase(Ease.Linear).OnComplete(() =>
                {
                    ani.SetInteger("Play", 0);
                    OnMove = false;
                    SpiderLine.gameObject.SetActive(false);
                    state++;
                });
                ani.SetInteger("Play", 1);
                break;
            case 1:
                // Turned 90 degrees around the z axis before the second move, and Reset restores
                // the rotation.
                transform.rotation = Quaternion.Euler(Vector3.forward * 90);
                OnMove = true;
                transform.DOMove(moveOverTrans.position, 2).SetEase(Ease.Linear).OnComplete(() =>
                {
                    ani.SetInteger("Play", 0);
                    OnMove = false;
                    state++;
                });
                ani.SetInteger("Play", 1);
                break;
        }

    }

    private void Update()
    {
        // Height is the anchored-Y gap between the first target and the spider, so the line
        // follows the spider as it moves.
        float Lineheight = moveToTrans.GetComponent<RectTransform>().anchoredPosition.y - GetComponent<RectTransform>().anchoredPosition.y;
        SpiderLine.rectTransform.sizeDelta = new Vector2(SpiderLine.rectTransform.sizeDelta.x, Lineheight);
    }

    private void Reset(AppEvent evt)
    {
        // Kills any running move first so its OnComplete cannot change state after the reset.
        transform.DOKill();
        OnMove = false;
        transform.rotation = Quaternion.identity;
        transform.position = moveFromTrans.position;
        state = 0;
        ani.SetInteger("Play", 0);
        SpiderLine.gameObject.SetActive(true);
    }
}
