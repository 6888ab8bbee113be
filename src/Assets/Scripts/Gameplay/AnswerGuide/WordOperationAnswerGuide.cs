/*
 * Runs an idle timer for a level whose data has no hint text. Once the player has been idle long
 * enough, it finds the first empty slot in the word previewer and bobs the matching answer letter
 * box in a looping tween. SetData supplies the level. Update checks the level, CanShow and
 * isForce, restarts the timer on each mouse press and release, and calls CheckStatus once the
 * threshold passes while the state is None. CheckStatus switches the state to UseAnswer and stores
 * the box and its starting position, which Reset later uses to kill the tween and put the box
 * back.
 */
using static Reg;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WordOperationAnswerGuide : MonoBehaviour
{
    [SerializeField]
    private OperatingZone operatingZone;

    [SerializeField]
    private WordPreviewer wordPreviewer;

    private float accumulatedTime;
    /// <summary>
    /// Stays None until a guide animation starts, then UseAnswer while one is looping, which stops
    /// Update from calling CheckStatus again.
    /// </summary>
    private State currentState;
    /// <summary>
    /// When true, Update skips the CanShow, level-range and strategy checks; any mouse press or
    /// release sets it back to false.
    /// </summary>
    private bool isForce;

    private List<Sequence> guideAnim = new List<Sequence>();

    /// <summary>
    /// Anchored position of currentBox, captured before the bounce starts so Reset can restore it
    /// after killing the tween mid-hop.
    /// </summary>
    private Vector3 boxOriginalPos;
    private LetterBox currentBox;

    private LevelVO currentLevelVo = null;

    private List<LetterBox> boxes = null;
    private List<LetterBox> boxesAnswer;

    /// <summary>
    /// 是否可觸發提示
    /// </summary>
    public bool CanShow { get; set; } 

    private void OnDestroy()
    {
        ClearAllGuide();
    }

    public void Dispose()
    {
        CanShow = false;
        isForce = false;

        ClearAllGuide();
        currentLevelVo = null;
    }

    /// <summary>
    /// Kills the tweens and moves the box back only when a guide is running; the timer restarts and
    /// CanShow turns back on either way.
    /// </summary>
    public void Reset()
    {
        if (currentState == State.UseAnswer)
        {
            ClearAllGuide();

            currentState = State.None;
            currentBox.myRectTransform.anchoredPosition = boxOriginalPos;
        }

        accumulatedTime = 0;
        CanShow = true;
        isForce = false;
    }

    public void SetData(LevelVO levelVo)
    {
        currentLevelVo = levelVo;
    }

    private void Update()
    {
        // Outside forced mode, the guide runs only while CanShow is true, on levels 4 through 10,
        // and where IsDnyamicAnswer returns false.
        if (currentLevelVo == null || (isForce == false &&
            (CanShow == false ||
            GameData.CurrentLevel <= 3 || GameData.CurrentLevel > 10 ||
            UserStrategy.IsDnyamicAnswer(GameData.CurrentLevel) != false)))
        {
            return;
        }

        if(!string.IsNullOrEmpty(currentLevelVo.Hint))
        {
            return;
        }

        //按下重置
        if (Input.GetMouseButtonDown(0))
        {
            accumulatedTime = 0;
            isForce = false;
            Reset();
        }

        if (Input.GetMouseButtonUp(0)) // OnMouseUpAsButton效果不佳 故改由此處檢查
        {
            accumulatedTime = 0;
            isForce = false;
        }

        // Idle threshold in seconds: 5 for levels up to 2, otherwise 15. The check above returns
        // early for levels up to 3 unless forced, so the 5-second value applies only in forced
        // mode.
        var freezedTime = GameData.CurrentLevel <= 2 ? 5 : 15;

        // Time accumulates only up to the threshold. After that, CheckStatus runs each frame while
        // the state is still None.
        if (accumulatedTime < freezedTime)
        {
            accumulatedTime += Time.deltaTime;
        }
        else if (currentState == State.None)
        {
            // Check 1st time do guide
            CheckStatus();
        }
    }

    private void CheckStatus()
    {
        if (currentState != State.UseAnswer)  
        {
            // Each answer character maps to the first operating-zone box showing that letter, so a
            // repeated letter maps to the same box. For example, the answer "BOOK" yields the B
            // box, the first O box twice, then the K box.
            boxes = operatingZone.letterBoxes;

            string answer = currentLevelVo.Answer;
            boxesAnswer = new List<LetterBox>();
            foreach (var letter in answer)
            {
                foreach (var box in boxes)
                {
                    if (box.LetterInfo.Letter.Equals(letter))
                    {
                        boxesAnswer.Add(box);
                        break;
                    }
                }
            }

            var letterCells      = wordPreviewer.letterCells;
            // Scans the cells in order. A filled cell with the expected letter is skipped, a
            // filled mismatch ends the scan with no index, and the first empty cell becomes the
            // target. For example, cells "B", "O", empty for "BOOK" give index 2.
            int emptyBlockIndex = -1;
            for (int i = 0; i < letterCells.Count; i++)
            {
                var cell         = letterCells[i];
                var letterString = boxesAnswer[i].LetterInfo.Letter.ToString();
                var letterInfo = cell.LetterInfo != null ? cell.LetterInfo.Letter.ToString() : string.Empty;
                var isInfoEmpty  = string.IsNullOrEmpty(letterInfo);

                if (isInfoEmpty == false && letterInfo.Equals(letterString))
                    continue;


                if (isInfoEmpty == false && letterInfo.Equals(letterString) == false)
                    break;

                if (isInfoEmpty)
                {
                    emptyBlockIndex = i;
                    break;
                }
            }

            // If the cells are all correct, or a mismatch comes before any gap, there is nothing
            // to point at, so only the timer restarts.
            if (emptyBlockIndex < 0)
            {
                Reset();
                return;
            }
            // guide anim
            currentState = State.UseAnswer;

            currentBox = boxesAnswer[emptyBlockIndex];
            var boxRectTransform = currentBox.myRectTransform;
            boxOriginalPos = boxRectTransform.anchoredPosition;

            // Two 10-unit hops of 0.25 s each, then a 2 s pause, repeated forever until
            // ClearAllGuide kills the sequence.
            var tweener =DOTween.Sequence();
            tweener
                .Append(currentBox.myRectTransform.DOAnchorPosY(boxOriginalPos.y + 10, 0.25f))
                .Append(currentBox.myRectTransform.DOAnchorPosY(boxOriginalPos.y, 0.25f))
                .Append(currentBox.myRectTransform.DOAnchorPosY(boxOriginalPos.y + 10, 0.25f))
                .Append(currentBox.myRectTransform.DOAnchorPosY(boxOriginalPos.y, 0.25f))
                .AppendInterval(2f)
                .SetLoops(-1);

            this.guideAnim.Add(tweener);
        }
    }

    private void HideAllGuide()
    {
        for (int i = 0; i < boxesAnswer.Count; i++)
        {
            boxesAnswer[i].GuideImage.DOFade(0.0f, 0.3f);
        }
    }

    /// <summary>
    /// Kills every stored sequence and empties the list. OnDestroy, Dispose and Reset all call it.
    /// </summary>
    private void ClearAllGuide()
    {
        foreach (var tween in guideAnim)
        {
            tween.Kill();
        }
        guideAnim.Clear();
    }

    private enum State
    {
        None,
        UseAnswer,
    }
}
