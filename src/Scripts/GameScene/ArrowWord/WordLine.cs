/*
 * Builds one row of letter cells sized to its parent's width. SetParent must come first, since
 * Initialize reads the parent's rect to derive CellSize. SetAnswer then creates NumOfCells cells,
 * empty or showing an answer in white, and Layout centres them. FillAnswer writes letters into
 * cells already made, and Dispose releases them so the row can be rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WordLine : MonoBehaviour
{
    [SerializeField]
    protected float gapCoef = 0.05f;

    public RectTransform MyTransform;
    protected RectTransform parentTransform;

    protected GameObject letterCellPrefab;
    public List<LetterImageCell> letterCells = new List<LetterImageCell>();

    public int NumOfCells { get; protected set; }
    public Vector2 CellSize { get; protected set; }
    public float Gap { get; protected set; }
    public bool HasFilled { get; protected set; }

    float deltaY = 8f;
    /// <summary>
    /// Splits the parent width into NumOfCells cells with deltaY + Gap between them and deltaY
    /// spare. For example, width 500 with 5 cells gives (500 - 4*18 - 8) / 5 = 84, so CellSize is
    /// (84, 92).
    /// </summary>
    public void Initialize(GameObject prefab, int cells)
    {
        letterCellPrefab = prefab;
        NumOfCells = cells;
        Gap = 10f;
        var cellWidth = (parentTransform.rect.width - (NumOfCells - 1) * (deltaY + Gap) - deltaY) / NumOfCells;
        CellSize = new Vector2(cellWidth, cellWidth + 8f);
    }

    public void Dispose()
    {
        letterCells.ForEach(x => x.Dispose());
        letterCells.Clear();
        letterCellPrefab = null;
        HasFilled = false;
    }

    public void SetParent(RectTransform parent)
    {
        parentTransform = parent;
        MyTransform.SetParent(parentTransform, false);
    }

    /// <summary>
    /// A null answerState makes empty cells and leaves HasFilled false; otherwise Word needs at
    /// least NumOfCells characters.
    /// </summary>
    public void SetAnswer(UserAnswerState answerState)
    {
        for (int i = 0; i < NumOfCells; i++)
        {
            var cell = UnityEngine.Object.Instantiate(letterCellPrefab).GetComponent<LetterImageCell>();
            cell.MyTransform.SetParent(MyTransform, false);
            cell.SetSize(CellSize);
            cell.SetClickable(true);
            if (answerState != null)
            {
                var colorState = answerState.GetColorState(i);
                cell.SetLetterColor("#FFFFFF");
                cell.SetLetter(LetterInfo.Create(answerState.Word[i], i, colorState));
            }
            else
            {
                cell.SetLetter(null);
            }
            cell.RegisterListener(() =>
            {
                OnCellClicked(cell);
            });
            letterCells.Add(cell);
        }

        HasFilled = null != answerState;
    }

    /// <summary>
    /// Needs the cells made by SetAnswer, one per index below NumOfCells.
    /// </summary>
    public void FillAnswer(UserAnswerState answerState)
    {
        for (int i = 0; i < NumOfCells; i++)
        {
            var colorState = answerState.GetColorState(i);
            letterCells[i].SetLetterColor("#FFFFFF");
            letterCells[i].SetLetter(LetterInfo.Create(answerState.Word[i], i, colorState));
        }
        HasFilled = true;
    }

    public void Layout()
    {
        // Starts so the row is centred on zero: 84-wide cells, gap 10 and 5 cells put x at -188,
        // -94, 0, 94, 188.
        float lastPosX = (CellSize.x - CellSize.x * NumOfCells - Gap * (NumOfCells - 1)) * 0.5f;
        for (int i = 0; i < NumOfCells; i++)
        {
            var letter = letterCells[i];
            letter.MyTransform.anchoredPosition = new Vector2(lastPosX + i * (CellSize.x + Gap), CellSize.y * 0.5f);
        }
    }

    private void OnCellClicked(ILetterCell cell)
    {
        // Clicking a filled cell shows its tip, advances the guide and logs the tap; empty cells
        // do nothing.
        if (cell == null || cell.LetterInfo == null) return;
        
        cell.ShowTip();
        Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuide, 2);
        UserBehaviorUtil.TrackUserBehavior("game", "tap_clue", true);
    }
}
