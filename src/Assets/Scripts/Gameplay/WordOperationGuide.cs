/*
 * Shows a tapping hand on the free-hint object or the bomb after 10 seconds without a mouse press
 * or release, on levels above 10 or where IsDnyamicAnswer is true. IsActive and IsPaused are set
 * from outside; turning the guide off or pausing it hides the hand and resets the timer and state.
 * CheckStatus picks the free hint while diamonds are below 120 and it is showing, otherwise the
 * bomb.
 */
using static Reg;
using UnityEngine;
using DG.Tweening;

public class WordOperationGuide : MonoBehaviour
{
    [SerializeField]
    private HandAnim handAnim;

    [SerializeField]
    private Transform bombObj;

    [SerializeField]
    private GameObject freehint;

    private Sequence tweener;

    private float accumulatedTime;
    private State currentState;

    public bool IsActive { get; set; }
    public bool IsPaused { get; set; }

    private void Awake()
    {
        handAnim.SetActive(false);
    }
    private void OnDestroy()
    {
        // note: 物件destory時得kill tweener
        // 否則tweener不會隨之kill而會讓遊戲crash掉
        tweener.Kill();
        tweener = null;
    }

    public void Dispose()
    {
        IsActive = false;
        IsPaused = false;
    }

    void Update()
    {
        if (GameData.CurrentLevel <= 10 && !UserStrategy.IsDnyamicAnswer(GameData.CurrentLevel))
        {
            return;
        }
        // 關卡初上, 指引沒被啟動
        if (IsActive == false || IsPaused)
        {
            // The state check makes this reset happen once per pause rather than every frame.
            if (currentState != State.None)
            {
                accumulatedTime = 0;
                currentState = State.None;
                handAnim.SetActive(false);
            }
            return;
        }

        // 按下重置
        if(Input.GetMouseButtonDown(0))
        {
            accumulatedTime = 0;
            currentState = State.None;
            handAnim.SetActive(false);
        }

        if (Input.GetMouseButtonUp(0)) // OnMouseUpAsButton效果不佳 故改由此處檢查
        {
            accumulatedTime = 0;
        }

        if (accumulatedTime < 10f)
        {
            accumulatedTime += Time.deltaTime;
        }
        else if(currentState == State.None)
        {
            // Check 1st time do guide
            CheckStatus();
        }
    }

    private void CheckStatus()
    {
        // For example, 100 diamonds with the free hint visible points at the free hint, while 150
        // diamonds points at the bomb.
        if(CurrencyManager.DiamondCount < 120 && freehint.activeSelf)  
        {
            if(currentState != State.UseFreeHint)
            {
                currentState = State.UseFreeHint;
                handAnim.PlayHandClickAnim(freehint.transform.position);
            }
        }
        else
        {
            if(currentState != State.UseBomb)
            {
                currentState = State.UseBomb;
                handAnim.PlayHandClickAnim(bombObj.position);
            }
        }
    }

    private enum State
    {
        None,
        UseHint,
        UseFreeHint,
        UseBomb,
        UseShuffle,
    }
}
