/*
 * Runs one side-story word-guessing level. It loads the saved progress, or regenerates it, then
 * animates the screen in. Letter clicks and drags from the event dispatcher fill an answer buffer,
 * and the word is checked once its length reaches the answer length. Initialize must run before
 * EnterLevel, because it creates inputAnswer and registers the handlers, and Dispose unregisters
 * them. Each handler keeps inputAnswer, wordPreviewer and operatingZone in step. Wrong guesses get
 * BLUE, YELLOW or GRAY marks per letter; hints and bombs use a free bomb or 60 diamonds, and the
 * shop opens when neither is available.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.Video;

public class SideStoryGameView : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup bgCanvasGroup;

    [SerializeField]
    protected RectTransform contentTransform;

    [SerializeField]
    protected WordPreviewer wordPreviewer;

    [SerializeField]
    protected OperatingZone operatingZone;

    private Sequence seq;

    [SerializeField]
    protected GameHUD hud;

    /// <summary>
    /// Set by the reward event and read when the ad closes, so the claim dialog shows only after a
    /// reward. It is reset on level entry and before each new ad or dialog.
    /// </summary>
    private bool isFreeCoinRewarded = false;

    protected LevelVO currentLevelVo;

    /// <summary>
    /// Side-story order of the level; its level data is looked up under the id order + 20000.
    /// </summary>
    private int currentLevelOrder;

    /// <summary>
    /// The same object as GameData.SideStoryLevelProgressInfo. Handlers change it in place and then
    /// persist it with GameData.SaveSideProgress.
    /// </summary>
    protected LevelProgressInfo progressInfo;

    /// <summary>
    /// Letters of the guess in progress. It is cleared after every checked guess and after every
    /// hint reveal.
    /// </summary>
    protected AnswerInfo inputAnswer;

    /// <summary>
    /// Passed negated to operatingZone.SetInfo in EnterLevel.
    /// </summary>
    private bool isSynopsis = false;
    /// <summary>
    /// Gray letters found by CheckUserAnswerChar. They are applied to the operating zone after the
    /// wrong-answer animation and then emptied.
    /// </summary>
    private string currentUselessLetter;
    /// <summary>
    /// Static, so it is shared by every instance and every level. The first-operation report
    /// therefore goes out once for the field's lifetime, not once per level.
    /// </summary>
    private static bool isFirstOperation = true;

    /// <summary>
    /// Must run before EnterLevel, because inputAnswer starts here as an empty buffer and
    /// EnterLevel clears it.
    /// </summary>
    public void Initialize(bool synopsis, MessageTracking tracking)
    {
        isSynopsis = synopsis;
        inputAnswer = new AnswerInfo(false, new LetterInfo[0]);
        
        wordPreviewer.Initialize(false);
        operatingZone.Initialize(false);
        hud.Initialize(Story.uniform);
        RegEvents();
    }

    public void Dispose()
    {
        RemoveEvents();
        wordPreviewer.Dispose();
        operatingZone.Dispose();
        hud.Dispose();
    }

    /// <summary>
    /// Handlers are bound by method name string, so each string must match a private method here
    /// exactly. RemoveEvents must mirror this list, or stale listeners stay registered.
    /// </summary>
    private void RegEvents()
    {
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickLetter, "OnLetterClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DragLetter, "OnLetterDragged", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapLetters, "OnSwapLetters", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickHint, "OnHintClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.UseHintFree, "OnUseHintFree", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);

        Reg.EventDispatcher.AddEventListener(AppEventType.DialogOpened, "OnDialogOpened", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DialogCleared, "OnDialogCleared", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.UseFreeBomb, "UseFreeBomb", this, false);

    }

    private void RemoveEvents()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickLetter, "OnLetterClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DragLetter, "OnLetterDragged", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapLetters, "OnSwapLetters", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickHint, "OnHintClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.UseHintFree, "OnUseHintFree", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogOpened, "OnDialogOpened", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogCleared, "OnDialogCleared", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.UseFreeBomb, "UseFreeBomb", this, false);
    }

    /// <summary>
    /// Resets the reward flag, loads level data and progress, sets up the UI, then plays the entry
    /// tween. Readiness is signalled only when that tween ends.
    /// </summary>
    public void EnterLevel(int levelOrder)
    {
        isFreeCoinRewarded = false;
        currentLevelOrder = levelOrder;
        currentLevelVo = GameData.GetLevelInfoById(currentLevelOrder + 20000);
        progressInfo = GameData.SideStoryLevelProgressInfo;
        // Saved progress is kept if its answer is empty or matches this level's answer ignoring
        // case. For example, saved "PLANT" against level answer "TRAIN" regenerates the progress
        // and stores it back in GameData.
        if (!string.IsNullOrEmpty(progressInfo.Answer) &&
            !StringUtil.IsEqualToIgnoreCase(progressInfo.Answer, currentLevelVo.Answer))
        {
            progressInfo = GameData.SideStoryLevelProgressInfo = LevelProgressInfo.GenerateSideStoryInfo(currentLevelOrder + 20000);
        }

        inputAnswer.Clear();
        hud.SetData(progressInfo);

        operatingZone.SetInfo(progressInfo, !isSynopsis);
        operatingZone.gameObject.SetActive(true);
        wordPreviewer.SetInfo(progressInfo);
        wordPreviewer.SetEnableBackSpace(true);
        Reg.EventDispatcher.DispatchEvent(AppEventType.EnterLevel, currentLevelOrder);

        // Start poses: background transparent, content pushed up by the screen height and nav bar
        // up by its own height. The joined tweens then bring both to 0 over 0.8s while the
        // background fades in over 0.3s.
        bgCanvasGroup.alpha = 0f;
        bgCanvasGroup.gameObject.SetActive(true);
        contentTransform.anchoredPosition = new Vector2(contentTransform.anchoredPosition.x, Reg.ScreenSize.y);
        hud.navBarTransform.anchoredPosition = new Vector2(hud.navBarTransform.anchoredPosition.x, hud.navBarTransform.sizeDelta.y);
        Sequence enterSeq = DOTween.Sequence();
        enterSeq.Append(bgCanvasGroup.DOFade(1f, 0.3f));
        enterSeq.Join(contentTransform.DOAnchorPosY(0f, 0.8f).SetEase(Ease.InOutCirc));
        enterSeq.Join(hud.navBarTransform.DOAnchorPosY(0f, 0.8f).SetEase(Ease.InOutCirc));
        // LevelIsReady and ad loading wait until the entry animation finishes.
        enterSeq.OnComplete(() =>
        {
            hud.StartAnimation(true);
            OnAllReady();
        });
        Reg.PlatformAPI.ReportRealTimeEvent("sidestory_level_enter", currentLevelOrder.ToString(), string.Empty);
    }

    private void OnAllReady()
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.LevelIsReady, currentLevelOrder);

        LoadAd();
    }

    /// <summary>
    /// Requests a reward ad only when none is loaded yet, so repeated level entries do not stack
    /// requests.
    /// </summary>
    private void LoadAd()
    {
        if (!AppHintRewardAd.FreeHint.IsLoaded())
            AppHintRewardAd.FreeHint.LoadAd();
    }

    /// <summary>
    /// The free-coins button appears only after an ad reports loaded.
    /// </summary>
    private void OnFreeHintLoaded(AppEvent evt)
    {
        if (null != hud)
        {
            hud.ShowFreeCoinsButton();
        }
    }

    private void OnFreeHintRewarded(AppEvent evt)
    {
        isFreeCoinRewarded = true;
    }

    /// <summary>
    /// The claim dialog needs a reward to have arrived before the close event. The flag is cleared
    /// first so a later close without a new reward shows nothing.
    /// </summary>
    private void OnFreeHintClosed(AppEvent evt)
    {
        if (isFreeCoinRewarded)
        {
            isFreeCoinRewarded = false;
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog,
               new FreeCoinsClamDialogContext { coins = MonoSingleton<FreeCoinRewardUtil>.Instance.GetRewardNum(),
                                                type = FreeCoinsType.VideoReward }, DialogShowOption.STACK);
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_achievement_unlocked");
            FirebaseAnalyticsUtil.SendEvent("freehint_1", string.Empty);
        }
    }

    private UserAnswerState CheckUserAnswer(AnswerInfo userAnswer, string correctAnswer)
    {
        return CheckUserAnswer(userAnswer.Value, correctAnswer);
    }

    /// <summary>
    /// Dictionary check first; words not in the list are ILLEGAL_WORD with no colours. A known word
    /// is compared case-sensitively with Equals, and only WRONG_ANSWER gets per-letter colours.
    /// </summary>
    private UserAnswerState CheckUserAnswer(string userAnswer, string correctAnswer)
    {
        UserAnswerState result = new UserAnswerState
        {
            Word = userAnswer
        };
        if (GameData.ContainsWord(userAnswer))
        {
            if (userAnswer.Equals(correctAnswer))
            {
                result.WordState = WordState.CORRECT_ANSWER;
            }
            else
            {
                result.WordState = WordState.WRONG_ANSWER;
                CheckUserAnswerChar(userAnswer, correctAnswer, result);
            }
        }
        else
        {
            result.WordState = WordState.ILLEGAL_WORD;
        }
        return result;
    }

    /// <summary>
    /// Two passes, and both strings must be the same length since correctAnswer is indexed by guess
    /// positions. Pass one handles letters repeated in the guess; pass two colours the rest by
    /// position and collects gray letters.
    /// </summary>
    private void CheckUserAnswerChar(string userAnswer, string correctAnswer, UserAnswerState result)
    {
        // Only letters appearing more than once in the guess take this path.
        var matchLetter = userAnswer.GroupBy(x => x).Where(c => c.Count() > 1).Select(y => y.Key).ToList();
        List<char> letterRecord = new List<char>();
        foreach (var letter in matchLetter)
        {
            // A repeated letter is skipped here when the answer has more copies than the guess. It
            // is not recorded, so pass two colours it position by position.
            if (userAnswer.Count(c => c == letter) < correctAnswer.Count(c => c == letter))
                continue;

            List<int> userIndexes = Enumerable.Range(0, userAnswer.Count()).Where(k => userAnswer[k] == letter).ToList();
            List<int> correctIndexes = Enumerable.Range(0, userAnswer.Count()).Where(k => correctAnswer[k] == letter).ToList();
            // Positions shared by the guess and the answer become BLUE. Example: answer "ROBOT",
            // guess "BOOST"; O sits at 1,2 in the guess and at 1,3 in the answer, so index 1 is
            // BLUE.
            List<int> blueIndex = correctIndexes.Except(correctIndexes.Except(userIndexes)).ToList();
            foreach (var blue in blueIndex)
            {
                result.PutCharState(blue, ColorState.BLUE);
            }
            // Copies in the answer not matched by position, 2 - 1 = 1 in the example. They are
            // handed out as YELLOW left to right, so guess index 2 turns YELLOW, and any extra
            // copies turn GRAY.
            int yellowCount = correctIndexes.Count() - blueIndex.Count();
            var rest = userIndexes.Except(correctIndexes);
            foreach (var index in rest)
            {
                if (yellowCount > 0)
                {
                    result.PutCharState(index, ColorState.YELLOW);
                    yellowCount--;
                }
                else
                {
                    result.PutCharState(index, ColorState.GRAY);
                }
            }
            letterRecord.Add(letter);
        }

        // Recorded letters were coloured above. Here they only add to gray, once per occurrence,
        // when absent from the answer. In the example, B becomes YELLOW, S GRAY, T BLUE, and gray
        // ends as "S".
        string gray = string.Empty;
        for (int i = 0; i < userAnswer.Length; i++)
        {
            if (letterRecord.Contains(userAnswer[i]))
            {
                if(!correctAnswer.Contains(userAnswer[i]))
                {
                    gray += userAnswer[i];
                }
            }
            else
            {
                if (userAnswer[i] == correctAnswer[i])
                {
                    result.PutCharState(i, ColorState.BLUE);
                }
                else if (correctAnswer.Contains(userAnswer[i].ToString()))
                {
                    result.PutCharState(i, ColorState.YELLOW);
                }
                else
                {
                    result.PutCharState(i, ColorState.GRAY);
                    gray += userAnswer[i];
                }
            }
        }

        // A guess with no gray letters leaves any earlier value in place.
        if(!string.IsNullOrEmpty(gray))
        {
            currentUselessLetter = gray;
        }
    }

    /// <summary>
    /// Reorders letters in the operating zone only; the answer buffer is not touched.
    /// </summary>
    private void OnSwapLetters(AppEvent<LetterInfo, LetterInfo> evt)
    {
        operatingZone.Swap(evt.First, evt.Second);
    }

    /// <summary>
    /// The buffer and the preview swap the same two cells so their order stays identical.
    /// </summary>
    private void OnSwapPreviewCells(AppEvent<int, int> evt)
    {
        inputAnswer.Swap(evt.First, evt.Second);

        wordPreviewer.SwapCells(evt.First, evt.Second);
    }
    /// <summary>
    /// Drops are ignored once the buffer is full. Otherwise the letter goes into both the buffer
    /// and the preview at the drop index.
    /// </summary>
    private void OnLetterDragged(AppEvent<LetterInfo, int> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if(inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer)
        {
            return;
        }
        LetterInfo letterInfo = evt.First;
        int insertIdx = evt.Second;
        inputAnswer.Insert(insertIdx, letterInfo);
        wordPreviewer.Insert(insertIdx, letterInfo);
        // The operating zone learns of the drop 0.1s later and with index -1, unlike the click
        // path, which passes the target cell.
        Sequence insert = DOTween.Sequence();
        insert.AppendInterval(0.1f);
        insert.AppendCallback(()=> {
            operatingZone.OnWordPreviewed(letterInfo, -1);
        });
        // Filling the last cell closes the letter box and checks the word after a 0.1s delay.
        if (inputAnswer.NumLetters == currentLevelVo.LengthOfAnswer)
        {
            operatingZone.LetterBoxCloseClicked();
            Timer.Schedule(0.1f, HandleUserAnswer, this);
        }   
    }

    private void OnLetterClicked(AppEvent<LetterInfo> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer)
        {
            return;
        }
        // Read before Append, so this is the cell the clicked letter lands in.
        int cellIndex = wordPreviewer.CurrentLetterIndex;
        LetterInfo letterInfo = evt.Data;
        inputAnswer.Append(letterInfo);
        wordPreviewer.Append(letterInfo, true);
        operatingZone.OnWordPreviewed(letterInfo, cellIndex);
        wordPreviewer.PreviewCell(cellIndex, letterInfo);
        if (inputAnswer.NumLetters == currentLevelVo.LengthOfAnswer)
        {
            operatingZone.LetterBoxCloseClicked();
            Timer.Schedule(0.1f, HandleUserAnswer, this);
        }
    }

    /// <summary>
    /// Runs 0.1s after the buffer fills. It dispatches on the check result; any other state does
    /// nothing.
    /// </summary>
    private void HandleUserAnswer()
    {
        UserAnswerState state = CheckUserAnswer(inputAnswer, currentLevelVo.Answer);
        switch (state.WordState)
        {
            case WordState.CORRECT_ANSWER:
                HandleCorrectAnswerWord(state);
                break;
            case WordState.WRONG_ANSWER:
                HandleWrongAnswerWord(state);
                break;
            case WordState.ILLEGAL_WORD:
                HandleIllegalWord();
                SoundHelper.Illegal();
                break;
            default:
                break;
        }

    }

    private void HandleCorrectAnswerWord(UserAnswerState answerState)
    {
        // The winning answer is recorded and saved before the animation; the win flow starts only
        // when the animation calls back.
        progressInfo.AddUserAnswer(answerState);
        GameData.SaveSideProgress();
        SoundHelper.CorrectWord();
        wordPreviewer.PlayCorrectAnswerAnim(() =>
        {
            OnGameWin();
        });
    }

    /// <summary>
    /// Records the win in GameData, then plays the exit tween, with background fade 0.3s, content
    /// up 0.5s and nav bar 0.25s, all joined. Win is dispatched only after the tween completes.
    /// </summary>
    private void OnGameWin()
    {
        SoundHelper.Win();
        OnGameOverAnaly();
        GameData.SideStoryWin(currentLevelOrder);

        hud.StartAnimation(false);
        // This local sequence hides the class field of the same name.
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            hud.StartAnimation(false);
        });
        seq.Append(bgCanvasGroup.DOFade(0f, 0.3f));
        seq.Join(contentTransform.DOAnchorPosY(Reg.ScreenSize.y, 0.5f).SetEase(Ease.InCirc));
        seq.Join(hud.navBarTransform.DOAnchorPosY(hud.navBarTransform.sizeDelta.y, 0.25f).SetEase(Ease.InCirc));
        seq.OnComplete(() =>
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
        });
    }

    private void OnGameOverAnaly()
    {
        Reg.PlatformAPI.ReportRealTimeEvent("sidestory_level_finish", currentLevelOrder.ToString(), string.Empty);

    }

    /// <summary>
    /// A word already in progress is not added twice, but progress is saved either way. The buffer
    /// is cleared at once, so input during the animation starts from empty.
    /// </summary>
    private void HandleWrongAnswerWord(UserAnswerState answerState)
    {
        if (!progressInfo.Contains(answerState.Word))
        {
            progressInfo.AddUserAnswer(answerState);
        }
        GameData.SaveSideProgress();
        inputAnswer.Clear();
        wordPreviewer.PlayWrongAnswerAnim(()=> 
        {
            // Gray letters from the last check are marked here, with false as the flag value, and
            // then forgotten.
            if(!string.IsNullOrEmpty(currentUselessLetter))
            {
                operatingZone.SetUserlessLetters(currentUselessLetter, false);
                currentUselessLetter = string.Empty;
            }
            operatingZone.LetterBoxOpenClicked();
            SoundHelper.DialogAppear();

            operatingZone.OnInputAnswerCleared();

            // The clues-area guide is triggered when the strategy allows it and the stored flag is
            // still unset.
            if (UserStrategy.ShouldShowCluesAreaGuide(currentLevelOrder,answerState) && !CPlayerPrefs.GetBool("clues_area_guide", false))
            {
                Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerBlowUp);
            }
        });
        UserBehaviour.Instance.RecordWrongLevel(currentLevelOrder, Story.stickman);
        hud.ResetHintShakeAnim();
    }

    /// <summary>
    /// Illegal words are not added to progress. They clear the buffer, give haptic feedback and
    /// stack a clue dialog.
    /// </summary>
    private void HandleIllegalWord()
    {
        inputAnswer.Clear();
        wordPreviewer.PlayIllegalWordAnim(()=> 
        {
            operatingZone.LetterBoxOpenClicked();
            operatingZone.OnInputAnswerCleared();
        });
        Reg.PlatformAPI.PerformHapticFeedback();
        ClueDialogContext context = new ClueDialogContext("Not a legal word!");
        DialogManager.ShowDialog(DialogType.Clue, context, DialogShowOption.STACK);
        UserBehaviour.Instance.RecordIllegalLevel(currentLevelOrder, Story.stickman);
    }

    private void OnShuffleClicked(AppEvent evt)
    {
        if (null != operatingZone)
        {
            operatingZone.Shuffle();
        }
    }

    /// <summary>
    /// Costs nothing, and runs only while fewer hint letters are revealed than the answer has.
    /// </summary>
    private void OnUseHintFree(AppEvent evt)
    {
        if (progressInfo.HintLetter.Length < progressInfo.LengthOfAnswer)
        {
            DisplayHint(false);
            GameData.SaveSideProgress();
        }
    }

    /// <summary>
    /// With no useless letters left, a bomb falls back to a hint in bomb mode.
    /// </summary>
    private void OnBombClicked(AppEvent evt)
    {
        string uselessLetters = operatingZone.GetAllUselessletter();
        if (string.IsNullOrEmpty(uselessLetters))
        {
            OnHintClick(true);
            return;
        }
        SoundHelper.Button();
        int count;
        // The first bomb removes all but two useless letters: 5 of them gives count 3, and 2 or
        // fewer gives 1. Every later bomb removes one letter.
        switch(progressInfo.useBombCount)
        {
            case 0:
                if(uselessLetters.Length > 2)
                {
                    count = uselessLetters.Length - 2;
                }
                else
                {
                    count = 1;
                }
                break;

            default:
                count = 1;
                break;
        }

        string bombLetters = uselessLetters.Substring(0, count);
        var hasFreeBomb = CurrencyManager.GetFreeBombCount() > 0;
        // A free bomb is spent first, then 60 diamonds, then the shop opens. Only the free path
        // notifies the HUD and records bomb use.
        if (hasFreeBomb)
        {
            operatingZone.SetUserlessLetters(bombLetters, true);
            CurrencyManager.SubFreeBomb();
            progressInfo.useBombCount++;
            GameData.SaveSideProgress();
            hud.OnFreeBombUsed();
            UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
            Reg.PlatformAPI.ReportEvent("side_story", "bomb", "free");
        }
        else if (CurrencyManager.DiamondCount >= 60)
        {
            operatingZone.SetUserlessLetters(bombLetters, true);
            CurrencyManager.SubDiamond(60);
            progressInfo.useBombCount++;
            GameData.SaveSideProgress();
        }
        else
        {
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }

    }

    private void OnHintClicked(AppEvent<Vector3> evt)
    {
        OnHintClick();
    }

    
    /// <summary>
    /// Returns when every answer letter is already hinted.
    /// </summary>
    private void OnHintClick(bool isBomb = false)
    {
        if (progressInfo.HintLetter.Length >= progressInfo.LengthOfAnswer)
        {
            return;
        }
        SoundHelper.Button();
        bool hasFreeBomb = false;
        // Free bombs are only considered in bomb mode, so a plain hint always costs 60 diamonds.
        if(isBomb)
        {
            hasFreeBomb = CurrencyManager.GetFreeBombCount() > 0;
        }

        if(hasFreeBomb)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubFreeBomb();
            progressInfo.useBombCount++;
            GameData.SaveSideProgress();
            hud.OnFreeBombUsed();
        }
        else if (CurrencyManager.DiamondCount >= 60)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubDiamond(60);
            GameData.SaveSideProgress();
        }
        else
        {
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }

    }

    /// <summary>
    /// Reveals one letter: the first answer position whose letter has more copies up to that
    /// position than the hint string holds. Example: answer "LEVEL", hints "LE"; L needs 1 and has
    /// 1, E likewise, and V needs 1 but has 0, so V is revealed.
    /// </summary>
    private void DisplayHint(bool isBomb = false)
    {
        for (int i = 0; i < progressInfo.Answer.Length; i++)
        {
            char letter = progressInfo.Answer[i];
            int letterCount = progressInfo.Answer.Substring(0, i + 1).Count(c => c == letter);
            int existedHintLetterCount = progressInfo.HintLetter.Count(c => c == letter);
            if (existedHintLetterCount < letterCount)
            {
                wordPreviewer.AppendHintLetter(letter, (index) =>
                {
                    // The reveal starts from the bomb button or the hint button, matching what was
                    // used, and calls AfterHintDisplay when done.
                    wordPreviewer.RevealHint(index, isBomb ? hud.GetBombButtonPosition() : hud.GetHintButtonPosition(), AfterHintDisplay);
                });
                UserBehaviour.Instance.RecordUseHint(currentLevelOrder, Story.stickman);
                break;
            }
        }
    }

    /// <summary>
    /// Any partial guess is discarded so the preview can redraw around the revealed hints.
    /// </summary>
    private void AfterHintDisplay()
    {
        inputAnswer.Clear();
        wordPreviewer.Reset();
        wordPreviewer.UpdateCursor();
        
        operatingZone.OnInputAnswerCleared();
        // Once hints cover the whole answer, the answer itself is scored and the normal
        // correct-answer win flow runs.
        if (progressInfo.HintLetter.Length == currentLevelVo.LengthOfAnswer)
        {
            operatingZone.LetterBoxCloseClicked();
            HandleCorrectAnswerWord(CheckUserAnswer(progressInfo.Answer, currentLevelVo.Answer));
        }
    }

    private void OnLetterBackSpace(AppEvent<int> eve)
    {
        int cellIndex = eve.Data;

        // The operating zone is refreshed with the remaining letters, and the undo is reported,
        // only when BackSpace reports a removal.
        if (inputAnswer.BackSpace(cellIndex))
        {
            operatingZone.OnCellBackClicked(inputAnswer.Letters);

            Reg.PlatformAPI.ReportEvent("side_story", "undo", currentLevelOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("game", "back_space", true);
        }
    }

    private void OnFreeHintClicked(AppEvent evt)
    {
        // While the stored flag is true (the default), a dialog is shown. Otherwise a ready ad is
        // played directly, or a toast reports it is not ready.
        if (CPlayerPrefs.GetBool("is_clue_free_coin_show", true))
        {
            DialogContext context = new DialogContext("game");
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, context, DialogShowOption.STACK);
            isFreeCoinRewarded = false;
            
        }
        else
        {
            if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
            {
                MonoSingleton<FreeCoinRewardUtil>.Instance.AdjustCounterOnWatching();
                // Cleared before the video starts so only a reward from this viewing opens the
                // claim dialog.
                isFreeCoinRewarded = false;
                VideoController.Instance.TryLookVideo("free_coins");
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
        }
    }


    private void OnDialogOpened(AppEvent<DialogType> evt)
    {
    }

    private void OnDialogCleared(AppEvent evt)
    {
    }

    /// <summary>
    /// Uses the same count rule as OnBombClicked but spends no currency and leaves useBombCount
    /// unchanged. It returns when no useless letters remain.
    /// </summary>
    private void UseFreeBomb(AppEvent evt)
    {
        string uselessLetters = operatingZone.GetAllUselessletter();
        if (string.IsNullOrEmpty(uselessLetters))
        {
            return;
        }
        int count = progressInfo.useBombCount == 0 && uselessLetters.Length > 2 ? uselessLetters.Length - 2 : 1;
        operatingZone.SetUserlessLetters(uselessLetters.Substring(0, count), true);
        GameData.SaveSideProgress();
    }
}
