/*
 * Lays out letter boxes in a grid around a center point for a word puzzle, and drives their
 * animations and color states. SetInfo stores a LevelProgressInfo, then UpdateLetters runs Clear,
 * SetLetterAnchoredPostion and setLetterBoxes in that order. Clear rebuilds the slot permutation
 * and destroys old boxes, the layout step computes one slot position per letter, and
 * setLetterBoxes creates box i for letter i and places it at slot lettersIndex[i]. Initialize must
 * run first, because it creates the lists. Later calls such as Shuffle, Swap, bombing, unfreezing
 * and coloring all work on letterBoxes, and several of them edit progressInfo.Letters in place.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;
using DG.Tweening.Core;

public class OperatingZone : MonoBehaviour
{
    [SerializeField]
    private LetterBox letterBoxPrefab;
    [SerializeField]
    private RectTransform centerPoint;
    [SerializeField]
    private GameHUD hud;

    /// <summary>
    /// Box i holds letter i of progressInfo.Letters, so this list stays in letter order while the
    /// boxes' screen slots are permuted; Swap and OnWordPreviewed depend on this when they index or
    /// search by LetterInfo.Index.
    /// </summary>
    [HideInInspector]
    public List<LetterBox> letterBoxes = null;
    /// <summary>
    /// One slot center per letter, filled row by row from the top-left by SetLetterAnchoredPostion
    /// and indexed through lettersIndex.
    /// </summary>
    [HideInInspector]
    private List<Vector3> letterAnchoredPositions = null;
    [HideInInspector]
    private List<Vector3> letterPositions = null;
    /// <summary>
    /// Maps letter i to its slot index. It is built lazily in Clear, reused while its count matches
    /// the letter count, and reshuffled by Shuffle.
    /// </summary>
    [HideInInspector]
    private List<int> lettersIndex = null;

    /// <summary>
    /// Box width and height; with letterSpace these set the grid pitch: 194 horizontally and 202
    /// vertically.
    /// </summary>
    private Vector2Int letterSize = new Vector2Int(174, 182);
    private int letterSpace = 20;
    private LevelProgressInfo progressInfo = null;
    private int numLetters = 0;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers only to a live zone and is null between
    /// scenes.
    /// </summary>
    public static OperatingZone Instance { get; private set; }
    /// <summary>
    /// Holds the most recent sequence; ShowBoxes and Shuffle each overwrite it.
    /// </summary>
    private Sequence tweener = null;
    private bool isChallengeMode;
    /// <summary>
    /// Cached once in Initialize; frozen-letter handling in setLetterBoxes and GetAllUselessletter
    /// reads this flag instead of querying again.
    /// </summary>
    private bool isTest;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public virtual void Initialize(bool challengeMode)
    {
        isChallengeMode = challengeMode;
        isTest = UserStrategy.IsFrozenOptimizationMode();
        // Only letterBoxes and the two position lists are created here; lettersIndex is left for
        // Clear to build.
        letterBoxes = new List<LetterBox>();
        letterAnchoredPositions = new List<Vector3>();
        letterPositions = new List<Vector3>();
    }

    public virtual void Dispose()
    {
        // Each box gets its own Dispose before its GameObject is destroyed.
        letterBoxes.ForEach(x =>
        {
            x.Dispose();
            Destroy(x.gameObject);
        });
        letterBoxes.Clear();
        letterPositions.Clear();
    }

    public void SetInfo(LevelProgressInfo info, bool animated = true)
    {
        progressInfo = info;

        // Emptying the list, rather than setting it to null, makes its Count 0, so Clear builds a
        // fresh permutation whenever the level has at least one letter.
        if (lettersIndex != null)
        {
            lettersIndex.Clear();
        }
        UpdateLetters();
        if (animated)
        {
            ShowBoxes();
        }
    }

    protected virtual void UpdateLetters()
    {
        Clear();
        SetLetterAnchoredPostion();
        setLetterBoxes();
    }

    private List<LetterBox> endLetterBox = new List<LetterBox>();
    private List<LetterBox> lastEndLetterBox = new List<LetterBox>();

    private void Clear()
    {
        // Outside frozen mode every '*' is removed from the level string before it is counted, so
        // the count below and the boxes cover only real letters.
        if (!UserStrategy.IsFrozenOptimizationMode())
        {
            progressInfo.Letters = progressInfo.Letters.Replace("*", string.Empty);
        }
        numLetters = progressInfo.Letters.Length;
        letterAnchoredPositions.Clear();
        letterPositions.Clear();

        // A permutation is kept across rebuilds only if its size still fits; otherwise the
        // identity 0..n-1 is created and, unless the level keeps letter order, shuffled.
        if (lettersIndex == null || lettersIndex.Count != numLetters)
        {
            lettersIndex = Enumerable.Range(0, numLetters).ToList();

            if (!progressInfo.KeepLetterOrder) CollectionHelper.Shuffle(lettersIndex);
        }
        letterBoxes.ForEach(x =>
        {
            x.Dispose();
            Destroy(x.gameObject);
        });
        letterBoxes.Clear();
    }

    /// <summary>
    /// 設置 letter 中心點
    /// </summary>
    private void SetLetterAnchoredPostion()
    {
        // Worked example for 7 letters: 2 rows, 4 in the first and 3 in the last. The first slot
        // is at x = cx - 378 + 87 = cx - 291 and y = cy + 192 - 91 = cy + 101. Index 4 starts row
        // two, which is the last row, so that row is re-centered for 3 slots at x = cx - 194, and
        // y drops by 202.
        int rowCount = CalcRowCount(numLetters);
        int firstrowCount = CalLetterNumInFristRow(numLetters);
        int lastrowCount = CalLetterNumInLastRow(numLetters);

        float startXPos = CalcStartX(firstrowCount);
        float startYPos = CalcStartY(rowCount);

        Vector3 aPos = new Vector3(startXPos, startYPos);
        letterAnchoredPositions.Add(aPos);
        for (int i = 1; i < numLetters; ++i)
        {
            // Row starts are found by taking the index modulo the first-row count, so every row
            // except the last is as long as the first.
            if (IsLetterAtRowStart(firstrowCount, i))
            {
                // For 11 letters (4, 4, 3) index 8 passes IsLetterInLastRow because 2 * 4 <= 8, so
                // only that row is centered on 3 slots.
                startXPos = CalcStartX(IsLetterInLastRow(rowCount, firstrowCount, i) ? lastrowCount : firstrowCount);
                startYPos -= (letterSize.y + letterSpace);
            }
            else
            {
                startXPos += (letterSize.x + letterSpace);
            }

            aPos = new Vector3(startXPos, startYPos);
            letterAnchoredPositions.Add(aPos);
        }
    }

    private void setLetterBoxes()
    {
        int boxIndex;
        for (int lettersIndex = 0; lettersIndex < numLetters; ++lettersIndex)
        {
            // This guard stops the loop if the string is shorter than numLetters.
            if (lettersIndex >= progressInfo.Letters.Length) break;

            // The letter keeps its own index (lettersIndex) in LetterInfo, while its box is placed
            // at the permuted slot boxIndex.
            boxIndex = this.lettersIndex[lettersIndex];

            LetterBox newLetterBox = Instantiate(letterBoxPrefab);
            newLetterBox.Initialize(isChallengeMode);
            newLetterBox.SetSize(letterSize);

            bool containsFrozen = false;
            // Any exception from the FrozenLetters lookup, for example when that string is null,
            // counts as not frozen, so the box is still created.
            try
            {
                containsFrozen = isTest && progressInfo.FrozenLetters.Contains(progressInfo.Letters[lettersIndex]);
            }
            catch (System.Exception)
            {
                containsFrozen = false;
            }

            if (containsFrozen)
            {
                // A frozen-plies value of exactly 2 chooses the double-frozen state; any other
                // value chooses the single one.
                newLetterBox.SetLetter(LetterInfo.Create(progressInfo.Letters[lettersIndex], lettersIndex, progressInfo.FrozenPlies == 2 ? ColorState.FFOZENDOUBLE : ColorState.FFOZEN));
            }
            else
            {
                newLetterBox.SetLetter(LetterInfo.Create(progressInfo.Letters[lettersIndex], lettersIndex, ColorState.None));
            }

            newLetterBox.TransInit(letterAnchoredPositions[boxIndex], centerPoint);
            // The world position is read after TransInit has placed the box at its slot.
            letterPositions.Add(newLetterBox.transform.position);
            letterBoxes.Add(newLetterBox);
        }
    }

    private void ShowBoxes()
    {
        // All per-box sequences are joined, not appended, so every box pops in at the same time.
        tweener = DOTween.Sequence();
        foreach (var box in letterBoxes)
        {
            box.CanvasGroup.alpha = 0;
            // Vector3.forward is (0,0,1), which collapses x and y to zero before the box scales up
            // to 1 over 0.5 s while fading in over 0.4 s.
            box.myRectTransform.localScale = Vector3.forward;

            var tmp_tweener = DOTween.Sequence();
            tmp_tweener.Append(box.myRectTransform.DOScale(1, 0.5f));
            tmp_tweener.Join(box.CanvasGroup.DOFade(1, 0.4f));

            tweener.Join(tmp_tweener);
        }
    }

    /// <summary>
    /// Swap values sent from to
    /// </summary>
    public void Swap(LetterInfo from, LetterInfo to)
    {
        // Both boxes are looked up by the indices the infos hold before the swap, so each box then
        // shows the other's info under its own position in the list.
        LetterBox boxFrom = letterBoxes[from.Index];
        LetterBox boxTo = letterBoxes[to.Index];

        int tmpIndex = from.Index;
        from.Index = to.Index;
        to.Index = tmpIndex;

        boxFrom.SetLetter(to);
        boxTo.SetLetter(from);
    }

    /// <summary>
    /// 打亂 letterboxs
    /// </summary>
    public void Shuffle()
    {
        int boxIndex;

        // UserStrategy decides from the level order whether the permutation changes; if it does
        // not, the boxes still replay the move and spin toward their current slots.
        if (UserStrategy.ShouldShuffle(progressInfo.LevelOrder))
        {
            CollectionHelper.Shuffle(lettersIndex);
        }

        float delayTime = 0F;
        float delayPer = 0.05f;

        tweener = DOTween.Sequence();
        for (int i = 0; i < numLetters; ++i)
        {
            boxIndex = lettersIndex[i];
            LetterBox box = letterBoxes[i];

            Sequence aSequence = DOTween.Sequence();
            // Box i travels from its current world position to slot lettersIndex[i] over 0.6 s,
            // and a 720-degree spin over 0.2 s plays alongside it.
            aSequence.Append(this.DoAnchoredPath(box.myRectTransform, letterBoxes[i].transform.position, letterAnchoredPositions[boxIndex], 0.6f));
            aSequence.Join(box.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, 720), 0.2f, RotateMode.LocalAxisAdd));

            tweener.Join(aSequence);
        }
        // SetUpdate(true) runs the shuffle on unscaled time, so it still plays while
        // Time.timeScale is 0.
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// 用 DOTween 動畫讓 box 可從 start 移動到 target 點
    /// </summary>
    /// <param name="rectTrans"> the target to be changed position </param>
    /// <param name="start"></param>
    /// <param name="target"></param>
    /// <param name="duration"> execution time </param>
    /// <returns></returns>
    DG.Tweening.Tweener DoAnchoredPath(RectTransform rectTrans, Vector2 start, Vector2 target, float duration)
    {
        // Tweens a 0-to-1 progress value and sets anchoredPosition by linear interpolation on each
        // update; start and target are Vector2, so any z from a Vector3 argument is dropped.
        float t = 0.0f;
        return DOTween.To(
            () => t,
            x =>
            {
                t = x;
                rectTrans.anchoredPosition = Vector3.Lerp(start, target, t);
            },
            1.0f,
            duration);
    }

    private void SetBoxOnShuffleStart(LetterBox box, RectTransform boxRectTrans, Vector3 target)
    {
        // The box is moved to its target before it is hidden, and only active boxes have their
        // letter, clicks and group alpha turned off.
        boxRectTrans.anchoredPosition = target;
        if (box.gameObject.activeSelf)
        {
            box.SetLetterAlpha(0);
            box.SetClickable(false);
            box.CanvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Returns a callback that makes the box clickable again when the move finishes.
    /// </summary>
    private TweenCallback SetBoxOnShuffleEnd(LetterBox box)
    {
        return () =>
        {
            box.SetClickable(true);
        };
    }

    /// <summary>
    /// 總共會有幾行
    /// </summary>
    /// <param name="letterCount"></param>
    /// <returns></returns>
    private int CalcRowCount(int letterCount)
    {
        // At most 5 letters fit in one row, at most 10 in two, and anything larger uses 3 rows.
        if (letterCount <= 5)
            return 1;
        else if (letterCount <= 10)
            return 2;
        else
            return 3;
    }
    /// <summary>
    /// These tables keep the first row at 4 or 5 letters and put the remainder in the last row; for
    /// 12 letters that gives 4, 4 and 4.
    /// </summary>
    private int CalLetterNumInFristRow(int letterCount)
    {
        if (letterCount <= 5)
            return letterCount;
        switch (letterCount)
        {
            case 6:
            case 7:
            case 8:
                return 4;
            case 9:
            case 10:
                return 5;
            case 11:
            case 12:
                return 4;
            case 13:
            case 14:
            case 15:
                return 5;
            default:
                return 5;

        }
    }

    private int CalLetterNumInLastRow(int letterCount)
    {
        if (letterCount <= 5)
            return letterCount;
        switch (letterCount)
        {
            case 6:
                return 2;
            case 7:
                return 3;
            case 8:
                return 4;
            case 9:
                return 4;
            case 10:
                return 5;
            case 11:
                return 3;
            case 12:
                return 4;
            case 13:
                return 3;
            case 14:
                return 4;
            case 15:
                return 5;
            default:
                return 5;
        }

    }
    /// <summary>
    /// 是否是最後一行
    /// </summary>
    /// <param name="rowCount"></param>
    /// <param name="letterCountPerRow"></param>
    /// <param name="letterIndex"></param>
    private bool IsLetterInLastRow(int rowCount, int letterCountPerRow, int letterIndex)
    {
        // An index is in the last row once the full rows before it are used up; for 3 rows of 5,
        // indices 10 and above qualify.
        return (rowCount - 1) * letterCountPerRow <= letterIndex;
    }

    /// <summary>
    /// 此 letterIndex 是否在新的一行上
    /// </summary>
    /// <param name="letterCountPerRow"></param>
    /// <param name="letterIndex"></param>
    private bool IsLetterAtRowStart(int letterCountPerRow, int letterIndex)
    {
        return letterIndex % letterCountPerRow == 0;
    }

    /// <summary>
    /// 計算 letter 區的開始x座標
    /// </summary>
    /// <param name="letterCountPerRow"></param>
    private float CalcStartX(int letterCountPerRow)
    {
        // letterTotalX / 2 and letterSize.x / 2 are integer divisions, so an odd total width is
        // truncated by half a unit before the float subtraction.
        int letterTotalX = letterCountPerRow * letterSize.x + (letterCountPerRow - 1) * letterSpace;
        return centerPoint.position.x - letterTotalX / 2 + letterSize.x / 2;
    }

    /// <summary>
    /// 計算 letter 區域的開始y座標
    /// </summary>
    private float CalcStartY(int rowCount)
    {
        // The first row is placed half the grid height above centerPoint, and later rows step
        // downward from it.
        int totalGridY = rowCount * letterSize.y + (rowCount - 1) * letterSpace;
        return centerPoint.position.y + totalGridY / 2 - letterSize.y / 2;
    }

    public void SetUserlessLetters(string uselessLetters, bool isClickBomb = true)
    {
        // Each matching box turns gray, and every copy of its letter is removed from the level
        // string; later boxes with the same letter find nothing left to remove.
        foreach (var box in letterBoxes)
        {
            if (uselessLetters.Contains(box.LetterInfo.Letter))
            {
                box.LetterInfo.state = ColorState.GRAY;
                box.UpdateUI(isClickBomb);
                progressInfo.Letters = progressInfo.Letters.Replace(box.LetterInfo.Letter.ToString(), string.Empty);
            }
        }
    }

    public void OnWordPreviewed(LetterInfo info, int letterIndex = -1)
    {
        // The first box whose LetterInfo.Index matches is hidden; null entries are skipped.
        var previewedLetterBox = letterBoxes.Find(x => x != null && x.LetterInfo.Index.Equals(info.Index));
        if (previewedLetterBox != null)
        {
            previewedLetterBox.Hide();
        }
    }

    public void UnfreezeLetters()
    {
        // The ply count is read once, so every box in this pass is judged against the same value
        // before it is reduced by one at the end.
        var lastPlies = progressInfo.FrozenPlies;
        foreach (LetterBox box in letterBoxes)
        {
            if (progressInfo.FrozenLetters.Contains(box.LetterInfo.Letter))
            {
                // On the last ply a frozen '*' is bombed, grayed and removed from both strings,
                // while other frozen letters only play the unfreeze animation.
                if (lastPlies == 1 && box.LetterInfo.Letter.ToString().Equals("*"))
                {
                    box.UnFreezeAndBomb();
                    box.LetterInfo.state = ColorState.GRAY;
                    box.UpdateUI(false);
                    progressInfo.FrozenLetters = progressInfo.FrozenLetters.Replace(box.LetterInfo.Letter.ToString(), string.Empty);
                    progressInfo.Letters = progressInfo.Letters.Replace(box.LetterInfo.Letter.ToString(), string.Empty);

                    // The HUD bomb animation plays 0.3 s later, and only while the current level
                    // is above the highest level passed.
                    if (GameData.MaxPassedLevel < GameData.CurrentLevel)
                    {
                        Timer.Schedule(0.3f, () =>
                        {
                            hud.AddBombAnim(box.transform.position);
                        }, this);
                    }
                }
                else
                {
                    box.UnFreezeAnim();
                    if (lastPlies == 1)
                    {
                        // Removing the letter inside the loop means that, on the last ply, a later
                        // box with the same letter no longer matches FrozenLetters.
                        progressInfo.FrozenLetters = progressInfo.FrozenLetters.Replace(box.LetterInfo.Letter.ToString(), string.Empty);
                    }
                }
            }
        }
        progressInfo.FrozenPlies = lastPlies - 1;
    }

    public void OnCellBackClicked(List<LetterInfo> inputanswers)
    {
        foreach (LetterBox box in letterBoxes)
        {
            // Boxes whose index does not appear among the entered answers are shown again; boxes
            // still in use stay hidden.
            var specificInfo = inputanswers.Find(x => x != null && x.Index.Equals(box.LetterInfo.Index));
            if (specificInfo == null)
            {
                box.Display();
            }
        }
    }

    public void OnInputAnswerCleared()
    {
        foreach (LetterBox box in letterBoxes)
        {
            box.Display();
        }
    }

    public string GetAllUselessletter()
    {
        var sb = new System.Text.StringBuilder();
        // The count comes from progressInfo.NumLetters rather than the field of the same name, and
        // it is 0 when no level info is set, which gives an empty string.
        int numLetters = progressInfo == null ? 0 : progressInfo.NumLetters;
        for (int i = 0; i < numLetters; i++)
        {
            char letter = progressInfo.Letters[i];
            // In test mode frozen letters are never reported as useless.
            bool containsFrozen = isTest && progressInfo.FrozenLetters != null && progressInfo.FrozenLetters.Contains(letter);
            if (containsFrozen) continue;
            // Each occurrence is appended, so a letter that appears twice and is missing from the
            // answer shows up twice.
            if (!progressInfo.Answer.Contains(letter)) sb.Append(letter);
        }
        return sb.ToString();
    }

    public void LetterBoxCloseClicked()
    {
        foreach (LetterBox box in letterBoxes)
        {
            box.CloseButtonClicked();
        }
    }

    public void LetterBoxOpenClicked()
    {
        foreach (LetterBox box in letterBoxes)
        {
            box.OpenButtonClicked();
        }
    }

    public void BombLetters(System.Action callback)
    {
        // Bombs are staggered 0.3 s apart from 0.01 s. With 3 qualifying boxes they fire at 0.01,
        // 0.31 and 0.61 s, bombTime ends at 0.91, and the callback runs at 2.11 s. With none,
        // bombTime stays 0.01 and the callback runs at 0.31 s.
        float bombTime = 0.01f;
        foreach (LetterBox box in letterBoxes)
        {
            if (!progressInfo.Answer.Contains(box.LetterInfo.Letter) && box.ShouldBombWhenClear())
            {
                Timer.Schedule(bombTime, () =>
                {
                    box.BombLettersWithBombFlag();
                }, this);
                bombTime = bombTime + 0.30f;
            }
        }

        if (bombTime > 0.1f)
        {
            Timer.Schedule(bombTime + 1.20f, () =>
            {
                callback.Invoke();
            }, this);
        }
        else
        {
            Timer.Schedule(bombTime + 0.3f, () =>
            {
                callback.Invoke();
            }, this);
        }
    }

    public void SetCorrectLetters(string correctLetters, bool isGreen = false)
    {
        foreach (LetterBox box in letterBoxes)
        {
            if (correctLetters.Contains(box.LetterInfo.Letter))
            {
                // isGreen selects BLUE and otherwise YELLOW; GetCorrectLettersCount treats both as
                // correct.
                box.LetterInfo.state = isGreen ? ColorState.BLUE : ColorState.YELLOW;
                box.UpdateUI(false);
            }
        }
    }

    public int GetCorrectLettersCount(string inputLetters = "")
    {
        int count = 0;
        foreach (LetterBox box in letterBoxes)
        {
            if (box.LetterInfo.state == ColorState.BLUE || box.LetterInfo.state == ColorState.YELLOW)
            {
                // With the default empty input every BLUE or YELLOW box is counted.
                if (!inputLetters.Contains(box.LetterInfo.Letter))
                {
                    count++;
                }
            }
        }
        return count;
    }

    public List<LetterBox> GetBombDestinationLetterBoxs()
    {
        // The previous result is kept in lastEndLetterBox, and a new list is built for this call.
        lastEndLetterBox.Clear();
        lastEndLetterBox = endLetterBox;
        endLetterBox = new List<LetterBox>();

        string unNecessaryLetters = GetAllUselessletter();
        int bombCount;

        // With no bombs used yet, all but two useless letters are targeted (5 useless gives 3),
        // and at least 1. After one or two uses the target is 1; beyond that it is none.
        switch (progressInfo.useBombCount)
        {
            case 0:
                bombCount = unNecessaryLetters.Length > 2 ? unNecessaryLetters.Length - 2 : 1;
                break;

            case 1:
            case 2:
                bombCount = 1;
                break;

            default:
                bombCount = 0;
                break;
        }
        if (bombCount == 0) return null;

        // Taking a prefix of length 0 when there are no useless letters yields an empty string,
        // and the method then returns null.
        string destLetters = unNecessaryLetters.Substring(0, Mathf.Min(bombCount, unNecessaryLetters.Length));
        if (string.IsNullOrEmpty(destLetters))
        {
            return null;
        }

        foreach (LetterBox box in letterBoxes)
        {
            // Every box whose letter is in the chosen prefix is added, so repeated letters can
            // produce more boxes than bombCount.
            if (!destLetters.Contains(box.LetterInfo.Letter)) continue;
            endLetterBox.Add(box);
        }

        if (lastEndLetterBox == endLetterBox) return null;
        return endLetterBox;
    }
}
