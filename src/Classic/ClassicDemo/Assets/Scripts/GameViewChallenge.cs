/*
 * Runs one daily challenge word level. Initialize sets up the previewer, operating zone and HUD,
 * registers dispatcher handlers by method name, and loads the level chosen by ChallengeGameData.
 * Letter clicks and drags fill inputAnswer and the previewer. Submit sorts the word into correct,
 * wrong or illegal and plays an animation; the wrong and illegal callbacks clear _freeze and
 * _isHandlingInput so input resumes. Hints and bombs spend a free bomb or 60 diamonds, then reveal
 * answer letters or remove useless ones and save progress. Dispose must follow Initialize so the
 * registered handlers are removed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameViewChallenge : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance for the life of the process: the first letter
    /// click or drag anywhere reports once, and the flag then stays false.
    /// </summary>
    private static bool isFirstOperation = true;

    #region serialize
    [SerializeField]
    protected CanvasGroup bgCanvasGroup;

    [SerializeField]
    protected RectTransform contentTransform;

    [SerializeField]
    protected WordPreviewer wordPreviewer;

    [SerializeField]
    protected OperatingZone operatingZone;

    [SerializeField]
    protected Button SubmitButton;

    [SerializeField]
    protected GameHUD hud;

    [SerializeField]
    protected Text submitInfo;
    /// <summary>
    /// Set to true only by OnFreeHintRewarded, and reset on each new ad or dialog attempt and on
    /// level entry; OnFreeHintClosed grants the reward dialog only while it is true.
    /// </summary>
    private bool isFreeCoinRewarded = false;

    #endregion

    #region  fields

    protected LevelVO currentLevelVo;
    protected int currentDay;
    protected int currentOrder;
    protected ChallengeLevelProgressInfo progressInfo;
    protected AnswerInfo inputAnswer;
    /// <summary>
    /// While true, letter clicks and drags are ignored. It is set while a hint letter is revealed
    /// and once every letter has been hinted, and cleared in OnAllReady, AfterHintDisplay and the
    /// wrong and illegal animation callbacks.
    /// </summary>
    private bool _freeze;
    /// <summary>
    /// Blocks HandleUserAnswer from running again until a wrong or illegal animation callback
    /// clears it. After a correct answer it stays set until EnterLevel resets it for the next
    /// level.
    /// </summary>
    private bool _isHandlingInput;

    /// <summary>
    /// Wrong plus illegal submissions since level entry or since the lucky spin button was last
    /// shown.
    /// </summary>
    private int currentLevelWrongNum;

    /// <summary>
    /// Value currentLevelWrongNum must reach before the lucky spin button appears; it starts
    /// between 5 and 7 and moves up in CheckShowLucky.
    /// </summary>
    private int luckSpinShowContion;

    #endregion

    bool isSynopsis;
    /// <summary>
    /// Passed to the UserBehaviour record calls, while the HUD is initialized with Story.challenge.
    /// </summary>
    const Story CurrentStory = Story.stickman;
    private MessageTracking messageTracking;
    /// <summary>
    /// inputAnswer must be created and the three components initialized before EnterLevel fills
    /// them with level data, so this order has to stay.
    /// </summary>
    public void Initialize(bool synopsis, MessageTracking tracking)
    {
        isSynopsis = synopsis;
        this.messageTracking = tracking;
        inputAnswer = new AnswerInfo(false);

        wordPreviewer.Initialize(true);
        operatingZone.Initialize(true);
        hud.Initialize(Story.challenge);

        RegEvents();
        EnterLevel();
    }

    /// <summary>
    /// Reverses Initialize; without RemoveEvents the dispatcher keeps a reference to this object
    /// and goes on calling its handlers.
    /// </summary>
    public void Dispose()
    {
        RemoveEvents();
        wordPreviewer.Dispose();
        operatingZone.Dispose();
        hud.Dispose();
    }


    /// <summary>
    /// Handlers are bound by name string, so each string must match a method below, and
    /// RemoveEvents must use the same pairs; renaming a handler means editing both lists.
    /// </summary>
    private void RegEvents()
    {
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickLetter, "OnLetterClicked", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.DragLetter, "OnLetterDragged", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapLetters, "OnSwapLetters", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickHint, "OnHintClicked", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.NextLevelClick, "OnGotoNextLevel", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.UseHintFree, "OnUseHintFree", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClicked", this);

        Reg.EventDispatcher.AddEventListener(AppEventType.DialogOpened, "OnDialogOpened", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.DialogCleared, "OnDialogCleared", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this);


        Reg.EventDispatcher.AddEventListener(AppEventType.OnLettersEnough, "OnLettersEnough", this);


        // Submit is wired straight to the Unity button rather than through the dispatcher.
        SubmitButton.onClick.AddListener(OnSubmitClicked);
    }

    private void RemoveEvents()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickLetter, "OnLetterClicked", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DragLetter, "OnLetterDragged", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapLetters, "OnSwapLetters", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickHint, "OnHintClicked", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.NextLevelClick, "OnGotoNextLevel", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.UseHintFree, "OnUseHintFree", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClicked", this);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogOpened, "OnDialogOpened", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogCleared, "OnDialogCleared", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this);



        Reg.EventDispatcher.RemoveEventListener(AppEventType.OnLettersEnough, "OnLettersEnough", this);
        // RemoveAllListeners clears every listener on the button, including any added outside this
        // class.
        SubmitButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Resets per-level state and loads the level at ChallengeGameData's current day and order.
    /// Initialize calls it, and so does OnGotoNextLevel between levels.
    /// </summary>
    private void EnterLevel()
    {
        // Submit stays disabled until OnLettersEnough reports that enough letters are in place.
        if (SubmitButton != null)
            SubmitButton.interactable = false;

        currentDay = ChallengeGameData.CurrentDay;
        currentOrder = ChallengeGameData.CurrentLevel;

        isFreeCoinRewarded = false;
        // The integer overload of Random.Range excludes its upper bound, so the first lucky spin
        // threshold is 5, 6 or 7.
        luckSpinShowContion = UnityEngine.Random.Range(5, 8);
        currentLevelWrongNum = 0;

        currentLevelVo = ChallengeGameData.GetLevelInfoByOrder(currentDay, currentOrder);
        progressInfo = ChallengeGameData.LevelProgressInfo;
        // Saved progress whose answer differs, ignoring case, from this level's answer is replaced
        // with fresh progress for this day and order; an empty saved answer is kept.
        if (!string.IsNullOrEmpty(progressInfo.LevelProgressInfo.Answer) && !StringUtil.IsEqualToIgnoreCase(progressInfo.LevelProgressInfo.Answer, currentLevelVo.Answer))
        {//remove error data
            progressInfo = ChallengeGameData.LevelProgressInfo = ChallengeLevelProgressInfo.GenerateInfo(currentDay, currentOrder);
        }
        inputAnswer.Clear();

        hud.SetData(progressInfo.LevelProgressInfo);

        // Day 1, level 1 hides the bomb and hint buttons; every other level shows them.
        if (currentDay == 1 && currentOrder == 1)
        {
            hud.HideBombAndHint();
        }
        else
        {
            hud.ShowBombAndHint();
        }

        // The synopsis flag is passed inverted to the operating zone.
        operatingZone.SetInfo(progressInfo.LevelProgressInfo, !isSynopsis);
        operatingZone.gameObject.SetActive(true);
        wordPreviewer.SetInfo(progressInfo.LevelProgressInfo);
        submitInfo.text = string.Format("Submit words with {0}+ letters", ChallengeGameData.GetMinSubmitNum());

        _isHandlingInput = false;

        Reg.EventDispatcher.DispatchEvent(AppEventType.EnterLevel, currentDay, currentOrder);
        bgCanvasGroup.gameObject.SetActive(false);
        hud.StartAnimation(true);
        OnAllReady();
        Reg.PlatformAPI.ReportRealTimeEvent("daily_level_enter", currentDay + "_" + currentOrder, string.Empty);
    }

    /// <summary>
    /// Enables or disables Submit from the bool carried by the event.
    /// </summary>
    void OnLettersEnough(AppEvent<bool> evt)
    {
        bool isEnough = evt.Data;
        if (SubmitButton != null)
            SubmitButton.interactable = isEnough;
    }

    /// <summary>
    /// Re-enables backspace right after the answer is handled. The ClickSubmit event is sent only
    /// while the guide should be shown.
    /// </summary>
    void OnSubmitClicked()
    {
        HandleUserAnswer();
        wordPreviewer.SetEnableBackSpace(true);
        if (ChallengeGameData.ShouldShowGuide())
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.ClickSubmit);
        }
    }

    /// <summary>
    /// Unfreezes input, triggers the guide, announces the ready level with its order, preloads the
    /// free hint ad and sends the entry analytics.
    /// </summary>
    private void OnAllReady()
    {
        _freeze = false;
        GuideManager.TriggerGuide();
        Reg.EventDispatcher.DispatchEvent<int>(AppEventType.LevelIsReady, currentOrder);
        LoadAd();
        Reg.PlatformAPI.ReportRealTimeEvent("daily_level_enter", currentDay + "_" + currentOrder, string.Empty);
        UserBehaviorUtil.TrackUserBehavior("challenge", "level_enter", currentDay + "_" + currentOrder);
    }

    /// <summary>
    /// Starts a load only when the free hint ad is not already loaded.
    /// </summary>
    private void LoadAd()
    {
        if (!AppHintRewardAd.FreeHint.IsLoaded())
        {
            AppHintRewardAd.FreeHint.LoadAd();
        }
    }
    #region user action

    private UserAnswerState CheckUserAnswer(AnswerInfo userAnswer, string correctAnswer)
    {
        return CheckUserAnswer(userAnswer.Value, correctAnswer);
    }
    /// <summary>
    /// The dictionary check comes first, so a word missing from it is ILLEGAL_WORD even if it would
    /// match. A dictionary word that equals the answer under the case-sensitive string Equals is
    /// CORRECT; any other is WRONG and gets per-letter colors.
    /// </summary>
    private UserAnswerState CheckUserAnswer(string userAnswer, string correctAnswer)
    {
        UserAnswerState state = new UserAnswerState();

        state.Word = userAnswer;
        bool isWordInDict = GameData.ContainsWord(userAnswer);
        if (isWordInDict)
        {
            if (userAnswer.Equals(correctAnswer))
            {
                state.WordState = WordState.CORRECT_ANSWER;
            }
            else
            {
                state.WordState = WordState.WRONG_ANSWER;
                CheckUserAnswerChar(userAnswer, correctAnswer, state);
            }
        }
        else
        {
            state.WordState = WordState.ILLEGAL_WORD;
        }
        return state;
    }

    /// <summary>
    /// Colors each guessed letter by whether it occurs anywhere in the answer, not by position:
    /// YELLOW if present, GRAY if not. Example: answer "CAT", guess "ACE" gives A and C yellow and
    /// E gray, so correctLetters is "AC" and uselessLetters is "E".
    /// </summary>
    private void CheckUserAnswerChar(string userAnswer, string correctAnswer, UserAnswerState result)
    {
        string uselessLetters = string.Empty;
        string correctLetters = string.Empty;
        for (int i = 0; i < userAnswer.Length; i++)
        {
            if (correctAnswer.Contains(userAnswer[i]))
            {
                result.PutCharState(i, ColorState.YELLOW);
                correctLetters += userAnswer[i];
            }
            else
            {
                result.PutCharState(i, ColorState.GRAY);
                uselessLetters += userAnswer[i];
            }
        }

        if (!string.IsNullOrEmpty(uselessLetters))
        {
            // Saved here but applied only when the wrong-answer animation ends in
            // HandleWrongAnswerWord.
            currentUselessLetter = uselessLetters;
        }

        if (!string.IsNullOrEmpty(correctLetters))
        {
            operatingZone.SetCorrectLetters(correctLetters);
            // Once the zone counts as many correct letters as the answer has, it is given the
            // whole answer with the true flag. The guide then gets the green event instead of
            // yellow.
            if (operatingZone.GetCorrectLettersCount() == correctAnswer.Length)
            {
                operatingZone.SetCorrectLetters(correctAnswer, true);
                if (ChallengeGameData.ShouldShowGuide())
                {
                    Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerChallengeGreen);
                }
            }
            else
            {
                if (ChallengeGameData.ShouldShowGuide())
                {
                    Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerChallengeYellow);
                }
            }
        }
    }
    private void OnSwapLetters(AppEvent<LetterInfo, LetterInfo> evt)
    {
        operatingZone.Swap(evt.First, evt.Second);
    }
    private void OnSwapPreviewCells(AppEvent<int, int> evt)
    {
        // The model and the previewer swap the same two indices so they stay in step.
        inputAnswer.Swap(evt.First, evt.Second);
        wordPreviewer.SwapCells(evt.First, evt.Second);
    }
    #endregion

    /// <summary>
    /// Inserts the dragged letter at its drop index in both inputAnswer and the previewer, then
    /// notifies the operating zone after a 0.1 second DOTween delay.
    /// </summary>
    private void OnLetterDragged(AppEvent<LetterInfo, int> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if (_freeze) { return; }
        // Once the answer is full, further letters are dropped.
        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer) { return; }

        LetterInfo letterInfo = evt.First;
        int toInsert = evt.Second;

        inputAnswer.Insert(toInsert, letterInfo);
        wordPreviewer.Insert(toInsert, letterInfo);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() =>
        {
            operatingZone.OnWordPreviewed(letterInfo);
        });
    }

    private void OnLetterClicked(AppEvent<LetterInfo> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if (_freeze) { return; }
        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer) { return; }

        // The index is read before Append advances the cursor, so the zone and PreviewCell both
        // get the slot the letter went into.
        int index = wordPreviewer.CurrentLetterIndex;
        LetterInfo letterInfo = evt.Data;

        inputAnswer.Append(letterInfo);
        wordPreviewer.Append(letterInfo, true);
        operatingZone.OnWordPreviewed(letterInfo, index);
        wordPreviewer.PreviewCell(index, letterInfo);
    }
    #region  user answer handler

    /// <summary>
    /// Runs one check per submit. The correct path keeps _isHandlingInput set; the wrong and
    /// illegal paths clear it when their animations end.
    /// </summary>
    private void HandleUserAnswer()
    {
        if (_isHandlingInput) { return; }
        _isHandlingInput = true;

        UserAnswerState state = CheckUserAnswer(inputAnswer, currentLevelVo.Answer);
        switch (state.WordState)
        {
            case WordState.CORRECT_ANSWER:
                HandleCorrectAnswerWord(state);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_ok");
                break;
            case WordState.WRONG_ANSWER:
                HandleWrongAnswerWord(state);
                CheckShowLucky();

                int wrongCount = UserBehaviour.Instance.GetWrongCount(ChallengeGameData.CurrentLevel, Story.stickman);
                // Per-count event names are sent only for counts below 10.
                if (wrongCount < 10)
                {
                    FirebaseAnalyticsUtil.recordUserBehavior("Play_error_" + wrongCount);
                }
                break;
            case WordState.ILLEGAL_WORD:
                HandleIllegalWord();
                SoundHelper.Illegal();
                CheckShowLucky();

                int illegalCount = UserBehaviour.Instance.GetIllegalCount(ChallengeGameData.CurrentLevel, Story.stickman);
                if (illegalCount < 10)
                {
                    FirebaseAnalyticsUtil.recordUserBehavior("Play_illegal_" + illegalCount);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Counts every wrong or illegal submission. While diamonds are under 300, the lucky spin ad is
    /// preloaded three submissions before the threshold. The button appears at the threshold only
    /// after level order 3, and the counter then resets and the next threshold is drawn from the
    /// next band of ten. Example: threshold 6 gives current = 5/10 + 1 = 1 and a range of 11 to 20;
    /// threshold 15 gives current 2 and a range of 21 to 30.
    /// </summary>
    private void CheckShowLucky()
    {
        currentLevelWrongNum++;

        bool isNeedLuckySpin = CurrencyManager.DiamondCount < 300;
        if (currentLevelWrongNum == (luckSpinShowContion - 3) && isNeedLuckySpin)
            AppHintRewardAd.LuckySpin.LoadAd();

        if (currentLevelWrongNum >= luckSpinShowContion && currentOrder > 3 && isNeedLuckySpin)
        {
            hud.ShowLuckySpinButton();
            currentLevelWrongNum = 0;
            int current = (luckSpinShowContion - 1) / 10 + 1;
            int minRand = current * 10 + 1;
            int maxRand = minRand + 10;
            luckSpinShowContion = UnityEngine.Random.Range(minRand, maxRand);
        }
    }

    /// <summary>
    /// Progress is saved before the animation. When the animation completes, the win sound, finish
    /// report, ChallengeGameData.OnWin, HUD exit animation and Win event follow in that order.
    /// </summary>
    private void HandleCorrectAnswerWord(UserAnswerState answerState)
    {
        progressInfo.LevelProgressInfo.AddUserAnswer(answerState);
        ChallengeGameData.SaveProgress();
        SoundHelper.CorrectWord();
        wordPreviewer.PlayCorrectAnswerAnim(() =>
        {
            SoundHelper.Win();
            OnGameOverAnaly();

            ChallengeGameData.OnWin(currentDay, currentOrder);
            hud.StartAnimation(false);
            Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
        });
    }
    private void OnGameOverAnaly()
    {
        Reg.PlatformAPI.ReportRealTimeEvent("daily_level_finish", currentDay + "_" + currentOrder, string.Empty);
    }

    private void HandleWrongAnswerWord(UserAnswerState answerState)
    {
        // A wrong word already in the progress list is not added again, but progress is saved
        // either way.
        if (!progressInfo.LevelProgressInfo.Contains(answerState.Word))
        {
            progressInfo.LevelProgressInfo.AddUserAnswer(answerState);
        }
        ChallengeGameData.SaveProgress();
        // inputAnswer is cleared at once; the zone is reopened and told of the clear only in the
        // animation callback.
        inputAnswer.Clear();
        wordPreviewer.PlayWrongAnswerAnim(() =>
        {
            _freeze = false;
            _isHandlingInput = false;
            if (!string.IsNullOrEmpty(currentUselessLetter))
            {
                operatingZone.SetUserlessLetters(currentUselessLetter, false);
                currentUselessLetter = string.Empty;
            }
            operatingZone.LetterBoxOpenClicked();
            SoundHelper.DialogAppear();
            operatingZone.OnInputAnswerCleared();
        });

        // Recorded right away, not after the animation.
        UserBehaviour.Instance.RecordWrongLevel(currentOrder, CurrentStory);

        hud.ResetHintShakeAnim();
    }
    /// <summary>
    /// An illegal word is not added to progress. Besides the animation, it triggers haptic feedback
    /// and a stacked clue dialog.
    /// </summary>
    private void HandleIllegalWord()
    {
        inputAnswer.Clear();
        wordPreviewer.PlayIllegalWordAnim(() =>
        {
            _freeze = false;
            operatingZone.LetterBoxOpenClicked();
            _isHandlingInput = false;
            operatingZone.OnInputAnswerCleared();
        });

        Reg.PlatformAPI.PerformHapticFeedback();
        ClueDialogContext data = new ClueDialogContext("Not a legal word!");
        DialogManager.ShowDialog(DialogType.Clue, data, DialogShowOption.STACK);

        UserBehaviour.Instance.RecordIllegalLevel(currentOrder, CurrentStory);
    }
    #endregion

    #region dialog events
    private void OnDialogOpened(AppEvent<DialogType> evt)
    {
    }
    private void OnDialogCleared(AppEvent evt)
    {
    }
    private void OnShuffleClicked(AppEvent evt)
    {
        if (operatingZone != null)
        {
            operatingZone.Shuffle();
        }
    }
    #endregion
    private void OnUseHintFree(AppEvent evt)
    {
        // Only runs while fewer letters are hinted than the answer has; each call reveals at most
        // one letter, as a hint rather than a bomb.
        if (progressInfo.LevelProgressInfo.HintLetter.Length < progressInfo.LevelProgressInfo.LengthOfAnswer)
        {
            DisplayHint(false);//free use, not bomb
            ChallengeGameData.SaveProgress();
        }
    }

    /// <summary>
    /// With no useless letters left, a bomb becomes a bomb-mode hint. The first bomb in a level
    /// removes all but two useless letters, with at least one; later bombs remove one. Example:
    /// "XYZQ" on the first use gives 4 - 2 = 2, so "XY" is removed. A free bomb is spent first,
    /// otherwise 60 diamonds, otherwise the shop opens.
    /// </summary>
    private void OnBombClicked(AppEvent evt)
    {
        string useless = operatingZone.GetAllUselessletter();
        if (string.IsNullOrEmpty(useless))
        {
            OnHintClick(true);
            return;
        }

        SoundHelper.Button();
        int selectCount = 0;
        int useBombCount = progressInfo.LevelProgressInfo.useBombCount;
        switch (useBombCount)
        {
            case 0:
                if (useless.Length > 2)
                {
                    selectCount = useless.Length - 2;
                }
                else
                {
                    selectCount = 1;
                }
                break;
            default:
                selectCount = 1;
                break;
        }

        var uselessletter = useless.Substring(0, selectCount);
        bool isFreeHintAvailable = CurrencyManager.GetFreeBombCount() > 0;
        if (isFreeHintAvailable)
        {
            operatingZone.SetUserlessLetters(uselessletter, true);
            CurrencyManager.SubFreeBomb();
            progressInfo.LevelProgressInfo.useBombCount++;
            ChallengeGameData.SaveProgress();
            hud.OnFreeBombUsed();

            UserBehaviour.Instance.RecordUseBomb(currentOrder, CurrentStory);
            Reg.PlatformAPI.ReportEvent("challenge", "bomb", "free");
        }
        else if (CurrencyManager.DiamondCount >= 60)
        {
            operatingZone.SetUserlessLetters(uselessletter, true);
            CurrencyManager.SubDiamond(60);
            progressInfo.LevelProgressInfo.useBombCount++;
            ChallengeGameData.SaveProgress();

            UserBehaviour.Instance.RecordUseBomb(currentOrder, CurrentStory);
            Reg.PlatformAPI.ReportEvent("challenge", "bomb", ChallengeGameData.CurrentLevel.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "use_bomb", true);
        }
        else
        {
            Reg.PlatformAPI.ReportEvent("challenge", "bomb", "lack");
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }
    private void OnHintClicked(AppEvent<Vector3> evt)
    {
        OnHintClick();
    }

    /// <summary>
    /// Does nothing once every answer letter is hinted. Free bombs are checked only in bomb mode,
    /// so a plain hint always costs 60 diamonds, and only the free-bomb path raises useBombCount.
    /// </summary>
    private void OnHintClick(bool isBomb = false)
    {
        if (progressInfo.LevelProgressInfo.HintLetter.Length >= progressInfo.LevelProgressInfo.LengthOfAnswer) { return; }

        SoundHelper.Button();

        bool isFreeHintAvailable = false;

        if (isBomb)
        {
            isFreeHintAvailable = CurrencyManager.GetFreeBombCount() > 0;
        }

        if (isFreeHintAvailable)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubFreeBomb();
            progressInfo.LevelProgressInfo.useBombCount++;
            ChallengeGameData.SaveProgress();
            hud.OnFreeBombUsed();
            UserBehaviour.Instance.RecordUseBomb(currentOrder, CurrentStory);

            Reg.PlatformAPI.ReportEvent("challenge", "hint", ChallengeGameData.CurrentLevel.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "use_hint", true);
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_search");

        }
        else if (CurrencyManager.DiamondCount >= 60)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubDiamond(60);
            ChallengeGameData.SaveProgress();

            Reg.PlatformAPI.ReportEvent("challenge", "hint", ChallengeGameData.CurrentLevel.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "use_hint", true);
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_search");
            CPlayerPrefs.RecordUseHintOrBomb();
        }
        else
        {
            Reg.PlatformAPI.ReportEvent("game_page", "hint", "lack");
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }

    /// <summary>
    /// Picks the first answer position whose letter has occurred more times up to and including
    /// that position than it appears in HintLetter. Example: answer "ALLA" with HintLetter "AL": at
    /// i=0 'A' is 1 vs 1, at i=1 'L' is 1 vs 1, at i=2 'L' is 2 vs 1, so 'L' is revealed. Input
    /// stays frozen until AfterHintDisplay.
    /// </summary>
    private void DisplayHint(bool isBomb = false)
    {
        for (int i = 0; i < progressInfo.LevelProgressInfo.Answer.Length; i++)
        {
            char letter = progressInfo.LevelProgressInfo.Answer[i];
            int wordCount = progressInfo.LevelProgressInfo.Answer.Substring(0, i + 1).Count(c => c == letter);
            int hintCount = progressInfo.LevelProgressInfo.HintLetter.Count(c => c == letter);
            if (hintCount < wordCount)
            {
                _freeze = true;
                wordPreviewer.AppendHintLetter(letter, (index) =>
                {
                    // The reveal animation starts from the bomb button or the hint button,
                    // depending on what triggered it.
                    wordPreviewer.RevealHint(index, isBomb ? hud.GetBombButtonPosition() : hud.GetHintButtonPosition(), AfterHintDisplay);
                });
                UserBehaviour.Instance.RecordUseHint(currentOrder, CurrentStory);
                break;
            }
        }
    }

    /// <summary>
    /// Clears typed letters, resets the previewer and unfreezes input after each revealed hint. If
    /// every letter is now hinted, it freezes input again, closes the letter box and finishes the
    /// level through HandleCorrectAnswerWord.
    /// </summary>
    private void AfterHintDisplay()
    {
        inputAnswer.Clear();
        wordPreviewer.Reset();
        wordPreviewer.UpdateCursor();
        _freeze = false;
        operatingZone.OnInputAnswerCleared();
        if (progressInfo.LevelProgressInfo.HintLetter.Length == currentLevelVo.LengthOfAnswer)
        {
            _freeze = true;
            operatingZone.LetterBoxCloseClicked();
            HandleCorrectAnswerWord(CheckUserAnswer(progressInfo.LevelProgressInfo.Answer, currentLevelVo.Answer));
        }
    }

    private void OnLetterBackSpace(AppEvent<int> eve)
    {
        int index = eve.Data;
        // The zone is refreshed with the remaining letters only when BackSpace returns true.
        if (inputAnswer.BackSpace(index))
        {
            operatingZone.OnCellBackClicked(inputAnswer.Letters);
            Reg.PlatformAPI.ReportEvent("daily)game_page", "undo", currentOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "back_space", true);
        }
    }

    /// <summary>
    /// After level order 3 the reward dialog opens instead of loading another level.
    /// </summary>
    private void OnGotoNextLevel(AppEvent evt)
    {
        if (progressInfo.LevelOrder == 3)
        {
            DialogManager.ShowDialog(DialogType.ChallengeRewardDialog, new DialogContext("Home"), DialogShowOption.STACK);
        }
        else
        {
            EnterLevel();
        }
    }
    private void OnFreeHintClicked(AppEvent evt)
    {
        // While the "is_clue_free_coin_show" preference is true, and it defaults to true, the free
        // coins dialog opens. Otherwise the rewarded video plays directly, or a toast appears if
        // the ad is not ready.
        if (CPlayerPrefs.GetBool("is_clue_free_coin_show", true))
        {
            var data = new DialogContext("game");
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, data, DialogShowOption.STACK);
            isFreeCoinRewarded = false;
        }
        else
        {
            if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
            {
                FreeCoinRewardUtil.Instance.AdjustCounterOnWatching();
                isFreeCoinRewarded = false;
                VideoController.Instance.TryLookVideo("free_coins");
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
        }

    }
    /// <summary>
    /// A loaded free hint ad shows the free coins button on the HUD.
    /// </summary>
    private void OnFreeHintLoaded(AppEvent evt)
    {
        FreeCoinRewardUtil.Instance.OnFreeHintLoaded();
        hud.ShowFreeCoinsButton();
    }
    private void OnFreeHintRewarded(AppEvent evt)
    {
        isFreeCoinRewarded = true;
        Reg.PlatformAPI.ReportEvent("challenge", "freehint", "rewarded");
    }
    private void OnFreeHintClosed(AppEvent evt)
    {
        // The reward dialog shows only when a rewarded event arrived before the ad closed, and the
        // flag is cleared so it cannot show twice.
        if (isFreeCoinRewarded)
        {
            isFreeCoinRewarded = false;

            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, new FreeCoinsClamDialogContext()
            {
                coins = FreeCoinRewardUtil.Instance.GetRewardNum(),
                type = FreeCoinsType.VideoReward,
            }, DialogShowOption.STACK);
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_achievement_unlocked");

            FirebaseAnalyticsUtil.SendEvent("freehint_1");
        }
    }

    //for undo
    private string currentUselessLetter;
}
