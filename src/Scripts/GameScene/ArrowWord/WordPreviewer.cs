/*
 * Shows the answer being typed as a row of preview cells, with a blinking cursor at the next slot
 * to fill. Initialize must precede SetInfo: it captures the container's starting size, from which
 * SetInfo sizes the cells before resizing the container around them. allLetterInfos holds each
 * slot's base state, null or a hint, while the cells hold what is shown; Reset and backspace copy
 * the base back. currentLetterIndex is the cursor and, in challenge mode, feeds OnLettersEnough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WordPreviewer : MonoBehaviour
{
    [SerializeField]
    protected float gapCoef = 0.1f;

    public RectTransform MyTransform;

    [SerializeField]
    protected RectTransform containerTransform;

    [SerializeField]
    protected RectTransform effectContainerTransform;

    [SerializeField]
    protected GameObject letterCellPrefab;

    [SerializeField]
    protected HintAnim hintAnimPrefab;

    [SerializeField]
    protected Image CorrectFlag;

    [SerializeField] private DIYFlash flash;
    public static WordPreviewer Instance { get; private set; }

    [HideInInspector]
    public List<PreviewLetterCell> letterCells = new List<PreviewLetterCell>();

    private Vector2 containerOriginalSize;

    private LevelProgressInfo progressInfo;

    private Vector2 cellSize;
    private float gap;

    private int currentLetterIndex;
    public int CurrentLetterIndex
    {
        get { return currentLetterIndex; }
        set { currentLetterIndex = value; }
    }

    /// <summary>
    /// Base state per slot, parallel to letterCells after SetInfo: null for an open slot, a HINT
    /// info for a revealed one.
    /// </summary>
    private List<LetterInfo> allLetterInfos;

    private Sequence tweener;

    private Cursor cursorObj;

    private bool isChallengeMode;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Initialize(bool challengeMode)
    {
        isChallengeMode = challengeMode;
        allLetterInfos = new List<LetterInfo>();
        containerOriginalSize = containerTransform.sizeDelta;
        // Cell clicks reach OnLetterBackSpace through this event; Dispose removes the listener
        // with the same arguments.
        Reg.EventDispatcher.AddEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
    }

    public void Dispose()
    {
        if (null != cursorObj)
        {
            cursorObj.Dispose();
            cursorObj = null;
        }

        letterCells.ForEach(x => x.Dispose());
        letterCells.Clear();
        
        allLetterInfos.Clear();

        Reg.EventDispatcher.RemoveEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
    }

    /// <summary>
    /// Base infos start null, and SetHintStr marks hinted slots before the cells copy them;
    /// ClearInfo has already put the cursor on slot 0.
    /// </summary>
    public void SetInfo(LevelProgressInfo info)
    {
        ClearInfo();

        progressInfo = info;
        int totalWordLen = progressInfo.LengthOfAnswer;
        for (int i = 0; i < totalWordLen; i++)
        {
            allLetterInfos.Add(null);
        }

        SetHintStr();

        CaluateCellSize(totalWordLen);

        for (int i = 0; i < totalWordLen; i++)
        {
            var cell = UnityEngine.Object.Instantiate(letterCellPrefab).GetComponent<PreviewLetterCell>();
            cell.MyTransform.SetParent(containerTransform, false);
            cell.SetSize(cellSize);
            cell.SetClickable(true);
            cell.LetterIndex = i;
            cell.SetLetter(allLetterInfos[i], true);
            cell.RegisterListener(() =>
            {
                OnCellClicked(cell);
            });
            letterCells.Add(cell);
        }

        containerTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cellSize.x * totalWordLen + gap * (totalWordLen - 1));
        containerTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cellSize.y);

        Layout();

        UpdateCursor();
    }

    private void ClearInfo()
    {
        letterCells.ForEach(x => x.Dispose());
        letterCells.Clear();
        allLetterInfos.Clear();
        currentLetterIndex = 0;
        if(null != CorrectFlag)
        {
            CorrectFlag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fits the cells into the original width 10 units apart, capped at the original height, then
    /// widens gap so the row spans the width. For example, width 600, height 80 and 5 cells give
    /// (600 - 40) / 5 = 112, capped to 80, height 88 and gap (600 - 400) / 4 = 50.
    /// </summary>
    private void CaluateCellSize(int numOfCells)
    {
        int space = 10;
        var cellWidth = (containerOriginalSize.x - (numOfCells - 1) * space) / numOfCells;
        cellWidth = Mathf.Min(containerOriginalSize.y, cellWidth);
        var cellHeight = cellWidth + 8f;

        gap = (containerOriginalSize.x - cellWidth * numOfCells) / (numOfCells - 1);
        cellSize = new Vector2(cellWidth, cellHeight);
    }

    /// <summary>
    /// For each distinct letter of HintLetter, marks as many of its occurrences in Answer as
    /// HintLetter holds, leftmost first. With Answer APPLE, HintLetter P marks slot 1, and PP marks
    /// slots 1 and 2; the second P is skipped via hinted because the count already covered it.
    /// </summary>
    private void SetHintStr()
    {
        string hintStr = progressInfo.HintLetter;
        int hintStrLen = hintStr.Length;

        string hinted = string.Empty;

        for (int i = 0; i < hintStrLen; i++)
        {
            var toHintLetter = hintStr[i];

            if (hinted.Contains(toHintLetter)) continue;
            var answerHintLetter = progressInfo.Answer.Count(x => x == toHintLetter);
            var hintCountInfo = progressInfo.HintLetter.Count(x => x == toHintLetter);

            if (answerHintLetter > 0)
            {
                var index = -1;
                index = progressInfo.Answer.IndexOf(toHintLetter, index + 1);
                while (index >= 0 && hintCountInfo > 0)
                {
                    allLetterInfos[index] = LetterInfo.Create(toHintLetter, index, ColorState.HINT);
                    hintCountInfo--;
                    index = progressInfo.Answer.IndexOf(toHintLetter, index + 1);
                }
            }

            hinted = hinted + toHintLetter;
        }
    }

    public void Layout()
    {
        int totalWordLen = letterCells.Count;
        float lastPosX = (cellSize.x - cellSize.x * totalWordLen - gap * (totalWordLen - 1)) * 0.5f;
        for (int i = 0; i < totalWordLen; i++)
        {
            PreviewLetterCell letter = letterCells[i];
            letter.MyTransform.anchoredPosition = new Vector2(lastPosX + i * (cellSize.x + gap), 0);
        }
    }

    /// <summary>
    /// Marks the leftmost slot of letter in Answer that is not yet hinted, saves the hint to
    /// progressInfo and reports the slot to callback. If every occurrence is hinted or the letter
    /// is absent, nothing changes and callback does not run. The cell is not redrawn here;
    /// ShowLevelHint, at the end of RevealHint, does that.
    /// </summary>
    public void AppendHintLetter(char letter, Action<int> callback = null)
    {
        var index = -1;
        do
        {
            index = progressInfo.Answer.IndexOf(letter, index + 1);
            if (index >= 0)
            {
                if (allLetterInfos[index] == null || allLetterInfos[index].state != ColorState.HINT)
                {
                    allLetterInfos[index] = LetterInfo.Create(letter, index, ColorState.HINT);
                    progressInfo.AppendHintLetters(new char[] { letter });

                    callback?.Invoke(index);
                    break;
                }
            }
        }
        while (index >= 0);
    }

    private void ShowLevelHint(int index = 0, Action callback = null)
    {
        letterCells[index].SetLetter(allLetterInfos[index], false);
        callback?.Invoke();
    }

    /// <summary>
    /// After swapping the shown letters, the cursor goes to the first empty cell counting from slot
    /// 0; hints count as filled here. Cells A, B, empty, D give cursor 2.
    /// </summary>
    public void SwapCells(int from, int to)
    {
        PreviewLetterCell fromCell = letterCells[from];
        PreviewLetterCell toCell = letterCells[to];

        LetterInfo letterInfo = fromCell.LetterInfo;

        fromCell.SetLetter(toCell.LetterInfo, false);
        toCell.SetLetter(letterInfo, false);

        currentLetterIndex = 0;
        for (int i = currentLetterIndex; i < letterCells.Count; ++i)
        {
            if (letterCells[i].LetterInfo == null)
            {
                break;
            }
            currentLetterIndex++;
        }
        UpdateCursor();
    }

    /// <summary>
    /// Typing into the cursor slot advances the cursor via Append, without UseIt, and then shows
    /// the letter. Typing elsewhere shows the letter and leaves the cursor alone.
    /// </summary>
    public void Insert(int slot, LetterInfo info)
    {
        if (slot == currentLetterIndex)
        {
            Append(info, false);
            PreviewCell(slot, info);
        }
        else
        {
            ShowLetterAnim(slot, info);
            UpdateCursor();

            if (isChallengeMode)
            {
                CheckLettersNum();
            }
        }
    }


    /// <summary>
    /// Moves the cursor past the slot just filled and over cells already holding a typed letter,
    /// stopping at an empty or hint cell. With cursor 0, cell 1 typed and cell 2 a hint, it lands
    /// on 2. The visible cursor is left for PreviewCell or UpdateCursor to move; autoUsing marks
    /// the cell just left with UseIt(true).
    /// </summary>
    public void Append(LetterInfo info, bool autoUsing = true)
    {
        int fromIndex = currentLetterIndex;

        currentLetterIndex++;
        for (int i = currentLetterIndex; i < letterCells.Count; ++i)
        {
            if (letterCells[i].LetterInfo == null || letterCells[i].LetterInfo.state == ColorState.HINT)
            {
                break;
            }
            currentLetterIndex++;
        }

        if (autoUsing && fromIndex < letterCells.Count)
        {
            letterCells[fromIndex].UseIt(true);
        }
    }

    public void PreviewCell(int letterIndex, LetterInfo info)
    {
        UpdateCursor();

        ShowLetterAnim(letterIndex, info);

        if (isChallengeMode)
        {
            CheckLettersNum();
        }
    }

    /// <summary>
    /// Out-of-range slots are ignored. A new or different letter replaces the cell's content; the
    /// same letter over a hint turns it BLUE; the same letter over a typed one changes nothing.
    /// info must be non-null when the cell already holds a letter.
    /// </summary>
    private void ShowLetterAnim(int idx, LetterInfo info)
    {
        if (idx >= letterCells.Count || idx < 0) return;

        var cell = letterCells[idx];
        if (cell.LetterInfo == null)
        {
            cell.SetLetter(info, false);
        }
        else if (cell.LetterInfo.Letter != info.Letter)
        {
            cell.SetLetter(info, false);
        }
        else
        {
            if(cell.LetterInfo.state == ColorState.HINT)
            {
                cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.BLUE), false);
            }
        }

        tweener = DOTween.Sequence();
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// Null passes through as null, so empty cells stay empty in the animations.
    /// </summary>
    private LetterInfo CopyFromLetterInfo(LetterInfo info, ColorState state)
    {
        if(info != null)
        {
            return LetterInfo.Create(info.Letter, info.Index, state);
        }
        return null;
    }

    /// <summary>
    /// The flag is true once the cursor reaches the challenge minimum: with a minimum of 3, cursor
    /// 3 sends true and cursor 2 sends false.
    /// </summary>
    private void CheckLettersNum()
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.OnLettersEnough,currentLetterIndex >= ChallengeGameData.GetMinSubmitNum());
    }

    /// <summary>
    /// Flies a cell-sized effect from fromPosition to the slot, then draws the slot's base info and
    /// runs callback, so that info must already hold the hint.
    /// </summary>
    public void RevealHint(int index, Vector3 fromPosition, Action callback)
    {
        var hintAnim = UnityEngine.Object.Instantiate(hintAnimPrefab);
        hintAnim.MyTransform.SetParent(effectContainerTransform, false);
        hintAnim.MyTransform.sizeDelta = cellSize;
        hintAnim.StartWith(fromPosition, letterCells[index].MyTransform.position, () => ShowLevelHint(index, callback));
    }

    /// <summary>
    /// Sets the cursor index to 0 but leaves the visible cursor alone; the animation completions
    /// call UpdateCursor right after.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < allLetterInfos.Count; i++)
        {
            letterCells[i].SetLetter(allLetterInfos[i], true);
        }
        currentLetterIndex = 0;
        if (isChallengeMode)
        {
            CheckLettersNum();
        }
    }

    /// <summary>
    /// Stops the old cursor first so only one animates; with the index at letterCells.Count, no
    /// cursor is shown.
    /// </summary>
    public void UpdateCursor()
    {
        if(null != cursorObj)
        {
            cursorObj.StopAnim();
            cursorObj = null;
        }

        if (currentLetterIndex < letterCells.Count)
        {
            cursorObj = letterCells[currentLetterIndex].Cursor;
            cursorObj.StartAnim();
        }
    }

    public void SetEnableBackSpace(bool enable)
    {
        letterCells.ForEach(x => x.SetClickable(enable));
    }

    /// <summary>
    /// Raises LetterBackSpace with the slot instead of clearing directly, so this previewer and any
    /// other listener handle it, here through OnLetterBackSpace.
    /// </summary>
    private void OnCellClicked(ILetterCell cell)
    {
        if (cell != null)
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.LetterBackSpace, cell.LetterIndex);
            if (isChallengeMode)
            {
                UserBehaviorUtil.TrackUserBehavior("challenge", "back_space", true);
            }
            else
            {
                UserBehaviorUtil.TrackUserBehavior("game", "back_space", true);
            }
        }
    }

    /// <summary>
    /// Reverts the clicked slot and every slot after it to base state. Only a click before the
    /// cursor moves it: with cursor 4, a click on slot 1 reverts slots 1 onward and sets the cursor
    /// to 1, then redraws the cell at old slot 4 with flag true.
    /// </summary>
    public void OnLetterBackSpace(AppEvent<int> eve)
    {
        var toIndex = eve.Data;
        var lastIndex = currentLetterIndex;

        for (int i = toIndex; i < allLetterInfos.Count; i++)
        {
            letterCells[i].SetLetter(allLetterInfos[i], true);
        }

        if (toIndex < currentLetterIndex)
        {
            currentLetterIndex = toIndex;
            UpdateCursor();

            if (lastIndex < letterCells.Count)
            {
                var cell = letterCells[lastIndex];
                cell.SetLetter(cell.LetterInfo, true);
            }
        }

        if (isChallengeMode)
        {
            CheckLettersNum();
        }
    }

    /// <summary>
    /// All cells animate together after 0.1 s: they pulse to 1.1 and back, turning GRAY outside
    /// challenge mode, then hop 16 units and land at y 0. On completion the row reverts to base
    /// state, the cursor returns to slot 0 and completeCallback runs once. SetUpdate(true) makes it
    /// ignore Time.timeScale.
    /// </summary>
    public void PlayIllegalWordAnim(TweenCallback completeCallback)
    {
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.1f);
        for (int i = 0; i < letterCells.Count; i++)
        {
            var cell = letterCells[i];
            var cellSequence = DOTween.Sequence();
            cellSequence.Append(cell.MyTransform.DOScale(1.1f, 0.2f));
            if (!isChallengeMode)
            {
                cellSequence.AppendCallback(() => { cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.GRAY), false); });
            }
            cellSequence.Append(cell.MyTransform.DOScale(1f, 0.2f));
            float posY = cell.MyTransform.anchoredPosition.y;
            cellSequence.Append(cell.MyTransform.DOAnchorPosY(posY + 16f, 0.2f));
            cellSequence.Append(cell.MyTransform.DOAnchorPosY(0, 0.1f));
            tweener.Join(cellSequence);
        }

        tweener.OnComplete(() =>
        {
            Reset();
            UpdateCursor();
            completeCallback?.Invoke();
            completeCallback = null;
        });
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// Works like the illegal-word animation, but cells turn YELLOW and wait 0.5 s before the hop.
    /// </summary>
    public void PlayWrongAnswerAnim(TweenCallback completeCallback)
    {
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.1f);
        for (int i = 0; i < letterCells.Count; i++)
        {
            var cell = letterCells[i];
            var cellSequence = DOTween.Sequence();
            cellSequence.Append(cell.MyTransform.DOScale(1.1f, 0.2f));
            if(!isChallengeMode)
            {
                cellSequence.AppendCallback(() => { cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.YELLOW), false); });
            }
            cellSequence.Append(cell.MyTransform.DOScale(1f, 0.2f));
            float posY = cell.MyTransform.anchoredPosition.y;
            cellSequence.AppendInterval(0.5f);
            cellSequence.Append(cell.MyTransform.DOAnchorPosY(posY + 16f, 0.2f));
            cellSequence.Append(cell.MyTransform.DOAnchorPosY(0, 0.1f));
            tweener.Join(cellSequence);
        }

        tweener.OnComplete(() =>
        {
            Reset();
            UpdateCursor();
            completeCallback?.Invoke();
            completeCallback = null;
        });
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// Only filled cells pulse, all starting at 0.1 s and turning BLUE at full size; their letters
    /// stay rather than being reset. The flash then spans the row, and after 1 s completeCallback
    /// runs; it is called without a null check, so it must be given.
    /// </summary>
    public void PlayCorrectAnswerAnim(TweenCallback completeCallback)
    {
        tweener = DOTween.Sequence();
        
        for (int i = 0; i < letterCells.Count; i++)
        {
            var cell = letterCells[i];
            if(cell.LetterInfo == null)
            {
                //skip empty cell
                continue;
            }
            tweener.Insert(0.1f, cell.MyTransform.DOScale(1.1f, 0.2f).OnComplete(() => { cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.BLUE), false); }));
            tweener.Insert(

                 0.1f + 0.2f, cell.MyTransform.DOScale(1f, 0.2f)
                    );
        }

        tweener.AppendCallback(() =>
        {
            // Vector2.left * cellSize multiplies per component, giving (-cellSize.x, 0), so the
            // flash runs from the first cell's left edge to the last cell's right edge.
            flash.Play(letterCells[0].gameObject.GetComponent<RectTransform>().anchoredPosition + Vector2.left *cellSize/2,
                letterCells[letterCells.Count-1].gameObject.GetComponent<RectTransform>().anchoredPosition+Vector2.right*cellSize/2
                ,
                letterCells[0].GetComponent<RectTransform>().sizeDelta.y, 0);
        });
        tweener.AppendInterval(1f);
        
        tweener.OnComplete(() =>
        {
            completeCallback();
        });
        tweener.SetUpdate(true);
    }
}
