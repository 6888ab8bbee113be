/*
 * Runs one level of a word-guessing game: it loads the level and its saved progress into the HUD,
 * the letter operating zone and the word previewer, then reacts to input events that fill
 * `inputAnswer`. When the placed letters plus the hint letters fill the answer length, input is
 * frozen and `HandleUserAnswer` is scheduled. It classifies the word as correct, wrong (a
 * dictionary word that is not the answer, with per-letter colours) or illegal, and routes to the
 * win, wrong or illegal handlers. `_freeze` and `_isHandlingInput` are shared guards that block
 * input while animations or checks run. Hints and bombs spend a free bomb or 60 diamonds and
 * persist through `GameData.SaveProgress`. Listeners added in `Initialize` stay attached until
 * `Dispose` removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Serialized child components are wired in the scene; `Initialize` must run before any event
/// handler, because the handlers read `inputAnswer`, `currentLevelVo` and `progressInfo`, which are
/// set there.
/// </summary>
public class GameView : MonoBehaviour
{

    /// <summary>
    /// Background group that is faded in during the synopsis entry and faded out on a synopsis win;
    /// in normal mode it is simply deactivated.
    /// </summary>
    [SerializeField]
    protected CanvasGroup bgCanvasGroup;

    /// <summary>
    /// Level content that is parked one screen height up before the synopsis entry, tweened down to
    /// 0, and tweened back up on a synopsis win.
    /// </summary>
    [SerializeField]
    protected RectTransform contentTransform;

    [SerializeField]
    protected WordPreviewer wordPreviewer;

    [SerializeField]
    protected OperatingZone operatingZone;

    [SerializeField]
    protected GameHUD hud;

    [SerializeField]
    protected WordOperationGuide operationGuide;

    [SerializeField]
    protected WordOperationAnswerGuide operationAnswerGuide;

    /// <summary>
    /// Badge shown by `HandleExtraAlready` when a wrong but valid word had already been collected
    /// as an extra word.
    /// </summary>
    [SerializeField]
    protected Image extraAlreadyFound;

    private Sequence seq;
    private Sequence tweener;
    /// <summary>
    /// Set only by the rewarded-video callback and read in `OnFreeHintClosed`, so the claim dialog
    /// appears only if the reward arrived before the ad closed. It is cleared on level entry and on
    /// each new free-hint attempt.
    /// </summary>
    private bool isFreeCoinRewarded=false;

    /// <summary>
    /// `currentLevelVo` supplies the answer and its length; `progressInfo` is the persisted
    /// per-level state (hint letters, tried answers, frozen letters, bomb count) that
    /// `GameData.SaveProgress` writes.
    /// </summary>
    protected LevelVO currentLevelVo;
    protected int currentLevelOrder;
    protected LevelProgressInfo progressInfo;
    /// <summary>
    /// Letters the player has placed into previewer cells, kept in step with `wordPreviewer` by
    /// every insert, swap, backspace and clear.
    /// </summary>
    protected AnswerInfo inputAnswer;
    /// <summary>
    /// Static, so it is shared by every `GameView` instance and survives scene reloads; the
    /// first-operation report is therefore sent at most once per process.
    /// </summary>
    private static bool isFirstOperation = true;

    /// <summary>
    /// True during the synopsis intro, while a full answer is checked and animated, and while a
    /// hint flies in; letter click and drag handlers return early while it is set.
    /// </summary>
    private bool _freeze;
    /// <summary>
    /// Stops a second scheduled `HandleUserAnswer` from re-entering. The wrong and illegal
    /// animation callbacks clear it, and `EnterLevel` clears it again after a correct answer.
    /// </summary>
    private bool _isHandlingInput;
    /// <summary>
    /// Count of wrong plus illegal submissions, compared against `luckSpinShowContion` in
    /// `CheckShowLucky`.
    /// </summary>
    private int currentLevelWrongNum = 0;
    private int luckSpinShowContion = 0;
    /// <summary>
    /// Counts wrong and illegal submissions alike, because both handlers call
    /// `CheckShowSupplyBomb`; it is reset only when a supply bomb is granted or a level is entered.
    /// </summary>
    private int currentLevelIllegalNum = 0;
    private bool isSynopsis;

    private MessageTracking messageTracking;
    /// <summary>
    /// Letters of the last wrong word that do not occur in the answer; it is written by
    /// `CheckUserAnswerChar` and consumed in the wrong-answer animation callback.
    /// </summary>
    private string currentUselessLetter;

    private FloatVideoAd floatVideoAd;
    private InHouseAdLargeImg inHouseAdLargeImg;
    /// <summary>
    /// Failure counter for the free-bomb offer in `CheckFreeBomb`; it is reset on level entry and
    /// whenever the offer dialog is shown.
    /// </summary>
    private int resetCount = 0;


    /// <summary>
    /// `inputAnswer` has to exist before `EnterLevel` runs, because `EnterLevel` calls `Clear` on
    /// it. The land-reward dialog check follows `EnterLevel` because `currentLevelOrder` is set
    /// there.
    /// </summary>
    public void Initialize(bool synopsis, MessageTracking tracking)
    {
        isSynopsis = synopsis;
        messageTracking = tracking;
        inputAnswer = new AnswerInfo(false);

        wordPreviewer.Initialize(false);
        operatingZone.Initialize(false);
        hud.Initialize(Story.stickman);

        RegEvents();
        EnterLevel();

        if (ConfigController.IsSignInTest() && currentLevelOrder == 5 && UserStrategy.IsFirstLaunch())
        {
            DialogManager.ShowLandRewardDialog();
        }
    }

    /// <summary>
    /// Detaches the same listener pairs that `RegEvents` added, then disposes each child component
    /// that is still assigned.
    /// </summary>
    public void Dispose()
    {
        RemoveEvents();
        if (operationGuide != null)
        {
            operationGuide.Dispose();
        }
        if (operationAnswerGuide != null)
        {
            operationAnswerGuide.Dispose();
        }
        if (wordPreviewer != null)
        {
            wordPreviewer.Dispose();
        }
        if (operatingZone != null)
        {
            operatingZone.Dispose();
        }
        if (hud != null)
        {
            hud.Dispose();
        }
    }

    #region EventRegion

    /// <summary>
    /// Handlers are named by string, so each string must match a method of this class.
    /// `RemoveEvents` lists the same pairs with the same flag so that `Dispose` detaches every one.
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
        Reg.EventDispatcher.AddEventListener(AppEventType.NextLevelClick, "OnGotoNextLevel", this, false);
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
        Reg.EventDispatcher.RemoveEventListener(AppEventType.NextLevelClick, "OnGotoNextLevel", this, false);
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

    #endregion

    /// <summary>
    /// Called from `Initialize` and again by `OnGotoNextLevel` to reuse this view, so every
    /// per-level counter and guard is reset here before the new level data is pushed to the
    /// children.
    /// </summary>
    private void EnterLevel()
    {
        resetCount = 0;
        currentLevelIllegalNum = 0;
        GameData.CheckUserGroup();


        isFreeCoinRewarded = false;
        // The integer `Random.Range` excludes its upper bound, so the first lucky-spin threshold
        // is 5, 6 or 7.
        luckSpinShowContion = UnityEngine.Random.Range(5, 8);
        currentLevelWrongNum = 0;
        currentLevelOrder = GameData.CurrentLevel;
        currentLevelVo = GameData.GetLevelInfoByOrder(currentLevelOrder);

        progressInfo = GameData.LevelProgressInfo;
        // Saved progress is kept when its answer is empty or matches the level answer ignoring
        // case; a save for a different word is replaced with fresh progress for this level.
        if (!string.IsNullOrEmpty(progressInfo.Answer) && !StringUtil.IsEqualToIgnoreCase(progressInfo.Answer, currentLevelVo.Answer))
        {
            progressInfo = GameData.LevelProgressInfo = LevelProgressInfo.GenerateInfo(currentLevelOrder);
        }

        inputAnswer.Clear();

        hud.SetData(progressInfo);
        operatingZone.SetInfo(progressInfo, !isSynopsis);
        operatingZone.gameObject.SetActive(true);

        wordPreviewer.SetInfo(progressInfo);

        _isHandlingInput = false;

        operationGuide.IsActive = UserStrategy.ShouldShowHintBtn(currentLevelOrder);

        operationAnswerGuide.Reset();
        operationAnswerGuide.SetData(currentLevelVo);

        Reg.EventDispatcher.DispatchEvent(AppEventType.EnterLevel, currentLevelOrder);

        // In synopsis mode, content and nav bar start off-screen and input stays frozen until the
        // slide-in completes and `OnAllReady` clears `_freeze`.
        if (isSynopsis)
        {
            _freeze = true;

            bgCanvasGroup.alpha = 0f;
            bgCanvasGroup.gameObject.SetActive(true);

            // Content is moved up by a full screen height and the nav bar by its own height, so
            // each slides down to y = 0 over 0.8 s.
            contentTransform.anchoredPosition = new Vector2(contentTransform.anchoredPosition.x, Reg.ScreenSize.y);
            hud.navBarTransform.anchoredPosition = new Vector2(hud.navBarTransform.anchoredPosition.x, hud.navBarTransform.sizeDelta.y);

            Sequence seq = DOTween.Sequence();
            seq.Append(bgCanvasGroup.DOFade(1f, 0.3f));
            seq.Join(contentTransform.DOAnchorPosY(0f, 0.8f).SetEase(Ease.InOutCirc));
            seq.Join(hud.navBarTransform.DOAnchorPosY(0f, 0.8f).SetEase(Ease.InOutCirc));
            seq.OnComplete(() =>
            {
                hud.StartAnimation(true);
                OnAllReady();
            });
        }
        else
        {
            bgCanvasGroup.gameObject.SetActive(false);
            hud.StartAnimation(true);
            OnAllReady();
        }

        UserStrategy.ShowNotificationGuide();

        PreLoadFloatVideoAds();
        PreLoadInHouseAdsInFinal();

        Story launcherKeyword = UserStrategy.GetLauncherKeyword();
        bool boolean_uniform = launcherKeyword == Story.uniform;

        // The unlock prompt is shown once, at level 11, for the uniform launcher keyword; the
        // saved flag stops it from repeating.
        if (boolean_uniform && currentLevelOrder == 11 && 
            !CPlayerPrefs.GetBool("PromptUnlockDialog" , false))
        {
            DialogManager.ShowDialog(DialogType.PromptUnlockDialog, new DialogContext("main"));
            CPlayerPrefs.SetBool("PromptUnlockDialog", true);
            CPlayerPrefs.Save();
        }

    }

    /// <summary>
    /// Runs once per level entry, after any intro animation; it unfreezes input, then triggers
    /// guides, ad loading and the level-enter analytics.
    /// </summary>
    private void OnAllReady()
    {
        _freeze = false;

        GuideManager.TriggerGuide();

        Reg.EventDispatcher.DispatchEvent(AppEventType.LevelIsReady, currentLevelOrder);

        TryShowRateUs();
        LoadAd();

        string levelName = GameData.GetLevelName(currentLevelOrder);
        Reg.PlatformAPI.ReportRealTimeEvent("level_enter", levelName, string.Empty);

        UserBehaviorUtil.TrackUserBehavior("game", "level_enter", levelName);

        JSONObject obj = new JSONObject();
        obj.Add("play_test_mode", Reg.PlatformAPI.GetPlayTestMode());
        obj.Add("level_test_group", Reg.PlatformAPI.GetLevelTestGroup());
        obj.Add("frozen_test_group", Reg.PlatformAPI.GetFrozenTestGroup());
        obj.Add("frozen_and bomb_test_group", Reg.PlatformAPI.GetFrozenAndBoomTestGroup());

        FirebaseAnalyticsUtil.SendEvent("level_enter", obj.ToString());

    }

    /// <summary>
    /// The pref defaults to true, so the dialog can show until something stores false under
    /// `is_guide_rateus`. The one-second delay is bound to this object through the `Timer` owner
    /// argument.
    /// </summary>
    private void TryShowRateUs()
    {
        if (!UserStrategy.IsShowRateUs(currentLevelOrder) || !CPlayerPrefs.GetBool("is_guide_rateus", true))
        {
            return;
        }

        Timer.Schedule(1f, () =>
        {
            RateUsDialogContext context = new RateUsDialogContext("is_guide_rateus");
            DialogManager.ShowDialog(DialogType.RateUsDialog, context);
        }, this);
    }

    /// <summary>
    /// Each ad is requested only when the strategy says this level can show it; the free-hint ad is
    /// skipped when it is already loaded.
    /// </summary>
    private void LoadAd()
    {
        if (!AppHintRewardAd.FreeHint.IsLoaded() && UserStrategy.ShouldShowFreeHintBtn(currentLevelOrder))
        {
            AppHintRewardAd.FreeHint.LoadAd();
        }

        if (UserStrategy.ShouldShowLevelClearAd(currentLevelOrder))
        {
            AppHintRewardAd.LevelClear.LoadAd();
        }

        if (UserStrategy.IsChapterEnd(currentLevelOrder))
        {
            AppHintRewardAd.ChapterClear.LoadAd();
        }

        if (UserStrategy.ShouldLoadInterstialAd(currentLevelOrder))
        {
            AppInterstialAd.LoadAd(AppInterstialAd.Placement.LevelClearInterstial);
        }
    }


    #region UserInput


    /// <summary>
    /// Builds the candidate word position by position over `progressInfo.Answer`, using the
    /// player's letter where one is placed and the answer's own letter elsewhere, such as hint
    /// positions. Example: answer HOUSE with letters [null, O, U, S, E] gives HOUSE, and with
    /// letters [M, O, U, S, E] gives MOUSE.
    /// </summary>
    private UserAnswerState CheckUserAnswer(AnswerInfo userAnswer, string correctAnswer)
    {
        return CheckUserAnswer(string.Concat(progressInfo.Answer.Select((c, i) => i < userAnswer.Letters.Count && userAnswer.Letters[i] != null ? userAnswer.Letters[i].Letter : c)), correctAnswer);
    }

    /// <summary>
    /// Only dictionary words are scored; anything else is ILLEGAL_WORD. A level with a dynamic
    /// answer replaces the expected word with the one chosen for this guess, and the final
    /// comparison is case-sensitive.
    /// </summary>
    private UserAnswerState CheckUserAnswer(string userAnswer, string correctAnswer)
    {
        UserAnswerState state = new UserAnswerState();
        state.Word = userAnswer;

        if (GameData.ContainsWord(userAnswer))
        {
            //备选答案
            if (UserStrategy.IsDnyamicAnswer(currentLevelOrder))
            {
                correctAnswer = UserStrategy.GetDnaymicAnswer(currentLevelOrder, userAnswer);
                UserStrategy.DoneDnaymicAnswer(currentLevelOrder);
            }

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
    /// Colours each position blue (right letter, right place), yellow (in the word elsewhere) or
    /// gray, and collects absent letters. Letters repeated in the guess are matched by index sets
    /// so that yellows never exceed the remaining occurrences. Both words must have the same
    /// length, because `correctAnswer` is indexed over `userAnswer`'s length.
    /// </summary>
    private void CheckUserAnswerChar(string userAnswer, string correctAnswer, UserAnswerState result)
    {
        // A repeated letter that the guess uses fewer times than the answer skips the index logic
        // and is not added to `duplicateCharresult`, so it is coloured by the plain per-position
        // loop below.
        var repeatedLetters = userAnswer.GroupBy(x => x).Where(c => c.Count() > 1).Select(y => y.Key).ToList();
        
        var duplicateCharresult = new List<char>();
        
        foreach (var letter in repeatedLetters)
        {
            var count4useranswer = userAnswer.Count(c => c == letter);
            var count4correctanswer = correctAnswer.Count(c => c == letter);
            if (count4useranswer < count4correctanswer)
            {
                continue;
            }
            var usercharindexs = Enumerable.Range(0, userAnswer.Count()).Where(k => userAnswer[k] == letter).ToList();
            var correctcharindexs = Enumerable.Range(0, userAnswer.Count()).Where(k => correctAnswer[k] == letter).ToList();

            // Equivalent to the intersection: answer positions of this letter that the guess also
            // has. Example: guess PUPPY against APPLE gives P positions 0, 2, 3 in the guess and
            // 1, 2 in the answer, so blue is {2}.
            var bluecharindexs = correctcharindexs.Except(correctcharindexs.Except(usercharindexs)).ToList();
            
            foreach (var i in bluecharindexs)
            {
                result.PutCharState(i, ColorState.BLUE);
            }
            // Continuing PUPPY/APPLE: yellowCount = 2 - 1 = 1, so the misplaced P at 0 turns
            // yellow and the one at 3 turns gray.
            var yellowCount = correctcharindexs.Count() - bluecharindexs.Count();
            foreach (var i in usercharindexs.Except(correctcharindexs))
            {
                if (yellowCount > 0)
                {
                    result.PutCharState(i, ColorState.YELLOW);
                    yellowCount--;
                }
                else
                {
                    result.PutCharState(i, ColorState.GRAY);
                }
            }
            duplicateCharresult.Add(letter);
        }

        // Letters handled above are only checked for absence from the answer; every other letter
        // gets its colour here. For PUPPY/APPLE, U and Y are gray and `useless` becomes "UY".
        String useless = string.Empty;
        for (int i = 0; i < userAnswer.Length; i++){

            if (duplicateCharresult.Contains(userAnswer[i]))
            {
                if (!correctAnswer.Contains(userAnswer[i]))
                {
                    useless += userAnswer[i];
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
                    useless += userAnswer[i];
                }
            }
        }
        // An empty result leaves the previous value untouched.
        if (!string.IsNullOrEmpty(useless))
        {
            currentUselessLetter = useless;
        }
    }

    #endregion

    #region UserActionEvents

    private void OnSwapLetters(AppEvent<LetterInfo, LetterInfo> evt)
    {
        operatingZone.Swap(evt.First, evt.Second);
    }

    /// <summary>
    /// Cell order in `inputAnswer` and in the previewer must stay identical, or `CheckUserAnswer`
    /// would read a different word than the one shown.
    /// </summary>
    private void OnSwapPreviewCells(AppEvent<int, int> evt)
    {
        inputAnswer.Swap(evt.First, evt.Second);
        wordPreviewer.SwapCells(evt.First, evt.Second);
    }

    /// <summary>
    /// The first-operation report fires even while input is frozen. A dragged letter is inserted at
    /// its drop position, and the completeness check runs after a 0.1 s delay.
    /// </summary>
    private void OnLetterDragged(AppEvent<LetterInfo, int> evt)
    {

        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if (_freeze)
        {
            return;
        }

        // Rejects extra letters once the placed count reaches the answer length; hint letters are
        // not counted here.
        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer)
        {
            return;
        }

        LetterInfo letter = evt.First;
        int pos = evt.Second;

        inputAnswer.Insert(pos, letter);
        wordPreviewer.Insert(pos, letter);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() =>
        {
            operatingZone.OnWordPreviewed(letter, -1);
            // Complete when placed letters plus hint letters fill the answer. Example: a 5-letter
            // answer with 2 hints submits on the third placed letter.
            if (inputAnswer.NumLetters + progressInfo.HintLetter.Length == currentLevelVo.LengthOfAnswer)
            {
                _freeze = true;
                operatingZone.LetterBoxCloseClicked();
                Timer.Schedule(0.1f, HandleUserAnswer, this);
            }
        });
    }

    /// <summary>
    /// Like the drag handler, but the letter goes to the first previewer cell without a letter, and
    /// completeness is checked immediately.
    /// </summary>
    private void OnLetterClicked(AppEvent<LetterInfo> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if (_freeze)
        {
            return;
        }

        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer)
        {
            return;
        }

        while (wordPreviewer.CurrentLetterIndex < progressInfo.LengthOfAnswer && wordPreviewer.letterCells[wordPreviewer.CurrentLetterIndex].LetterInfo != null) wordPreviewer.CurrentLetterIndex++;
        int cursor = wordPreviewer.CurrentLetterIndex;

        LetterInfo letter = evt.Data;
        inputAnswer.Insert(cursor, letter);
        wordPreviewer.Append(letter, true);
        operatingZone.OnWordPreviewed(letter, cursor);

        wordPreviewer.PreviewCell(cursor, letter);

        if (inputAnswer.NumLetters + progressInfo.HintLetter.Length == currentLevelVo.LengthOfAnswer)
        {
            _freeze = true;
            operatingZone.LetterBoxCloseClicked();
            Timer.Schedule(0.1f, HandleUserAnswer, this);
        }
    }

    #endregion

    #region HandleUserInput
    /// <summary>
    /// Wrong and illegal answers both feed the lucky-spin and free-bomb counters after their
    /// handlers run. A correct answer leaves `_isHandlingInput` set, so no second check can run
    /// before the next `EnterLevel`.
    /// </summary>
    private void HandleUserAnswer()
    {
        if (_isHandlingInput)
        {
            return;
        }
        _isHandlingInput = true;

        UserAnswerState answerState = CheckUserAnswer(inputAnswer, currentLevelVo.Answer);
        switch (answerState.WordState)
        {
            case WordState.CORRECT_ANSWER:
                HandleCorrectAnswerWord(answerState);
                //用户行为埋点 - 正确
                FirebaseAnalyticsUtil.recordUserBehavior("Play_ok");
                break;
            case WordState.WRONG_ANSWER:
                HandleWrongAnswerWord(answerState);

                CheckShowLucky();
                CheckFreeBomb();

                // `HandleWrongAnswerWord` has already recorded this failure, so the count read
                // here includes it; counts of 10 and above are not reported.
                int wrongCount = UserBehaviour.Instance.GetWrongCount(GameData.CurrentLevel, Story.stickman);
                if (wrongCount < 10)
                {
                    FirebaseAnalyticsUtil.recordUserBehavior("Play_error_" + wrongCount);
                }
                break;
            case WordState.ILLEGAL_WORD:
                HandleIllegalWord();
                SoundHelper.Illegal();

                CheckShowLucky();
                CheckFreeBomb();

                int illegalCount = UserBehaviour.Instance.GetIllegalCount(GameData.CurrentLevel, Story.stickman);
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
    /// The lucky-spin ad is preloaded three failures before the threshold, and the button appears
    /// at the threshold only past level 3 with fewer than 300 diamonds.
    /// </summary>
    private void CheckShowLucky()
    {
        currentLevelWrongNum++;

        //已满足用户答错N次就出现标签提醒的状态下，将附加的前置条件变更为：用户钱包里的钻石数小于300时才触发。 
        bool isNotEnoughMoney = CurrencyManager.DiamondCount < 300;
        if (currentLevelWrongNum == luckSpinShowContion - 3 && isNotEnoughMoney)
        {
            AppHintRewardAd.LuckySpin.LoadAd();
        }
        if (currentLevelWrongNum >= luckSpinShowContion && currentLevelOrder > 3 && isNotEnoughMoney)
        {
            hud.ShowLuckySpinButton();
            currentLevelWrongNum = 0;
            // The next threshold lies in the next decade above the current one. Example: 6 gives
            // (5/10 + 1)*10 + 1 = 11, so the range is 11 to 20; 15 gives 21 to 30.
            int fromNum = (((luckSpinShowContion - 1) / 10) + 1) * 10 + 1;
            int toNum = fromNum + 10;
            luckSpinShowContion = UnityEngine.Random.Range(fromNum, toNum);
        }
    }


    /// <summary>
    /// Progress is saved before the celebration animation, and the win flow starts only when that
    /// animation finishes.
    /// </summary>
    private void HandleCorrectAnswerWord(UserAnswerState answerState)
    {
        progressInfo.AddUserAnswer(answerState);
        GameData.SaveProgress();

        operationGuide.IsActive = false;
        SoundHelper.CorrectWord();
        wordPreviewer.PlayCorrectAnswerAnim(() =>
        {
            OnGameWin();
        });
    }

    /// <summary>
    /// `OnGameOverAnaly` reads this level's behaviour counters and then resets them, so it has to
    /// run before anything else records for the level. In synopsis mode the slide-out runs with
    /// `SetUpdate(true)`, so a zero timescale does not stall it, and `Win` is dispatched only after
    /// it ends.
    /// </summary>
    private void OnGameWin()
    {
        SoundHelper.Win();
        OnGameOverAnaly();

        GameData.Win(currentLevelOrder);

        operationAnswerGuide.Dispose();

        hud.StartAnimation(false);
        if (isSynopsis)
        {
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                hud.StartAnimation(false);
            });
            seq.Join(contentTransform.DOAnchorPosY(Reg.ScreenSize.y, 0.5f).SetEase(Ease.InCirc));
            seq.Join(hud.navBarTransform.DOAnchorPosY(hud.navBarTransform.sizeDelta.y, 0.25f).SetEase(Ease.InCirc));
            seq.Join(bgCanvasGroup.DOFade(0f, 0.3f));
            seq.OnComplete(() =>
            {
                Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
            });
            seq.SetUpdate(true);
        }
        else
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
        }
    }

    /// <summary>
    /// The real-time extra string is illegal@wrong@(hints+bombs), for example 2@1@3. Milestone
    /// events fire only at the listed level orders.
    /// </summary>
    private void OnGameOverAnaly()
    {
        string ext = string.Format("{0}@{1}@{2}",
                                   UserBehaviour.Instance.GetIllegalCount(currentLevelOrder, Story.stickman),
                                   UserBehaviour.Instance.GetWrongCount(currentLevelOrder, Story.stickman),
                                   UserBehaviour.Instance.GetUseHintCount(currentLevelOrder, Story.stickman) + UserBehaviour.Instance.GetUseBombCount(currentLevelOrder, Story.stickman));

        Reg.PlatformAPI.ReportRealTimeEvent("level_finish", GameData.GetLevelName(currentLevelOrder), ext);

        JSONObject obj = new JSONObject();
        obj.Add("level_name", GameData.GetLevelName(currentLevelOrder));
        obj.Add("illegal", UserBehaviour.Instance.GetIllegalCount(currentLevelOrder, Story.stickman));
        obj.Add("wrong", UserBehaviour.Instance.GetWrongCount(currentLevelOrder, Story.stickman));
        obj.Add("use_hint_count", UserBehaviour.Instance.GetUseHintCount(currentLevelOrder, Story.stickman));
        obj.Add("use_bomb_count", UserBehaviour.Instance.GetUseBombCount(currentLevelOrder, Story.stickman));

        obj.Add("play_test_mode", Reg.PlatformAPI.GetPlayTestMode());
        obj.Add("level_test_group", Reg.PlatformAPI.GetLevelTestGroup());
        obj.Add("frozen_test_group", Reg.PlatformAPI.GetFrozenTestGroup());
        obj.Add("frozen_and bomb_test_group", Reg.PlatformAPI.GetFrozenAndBoomTestGroup());
        FirebaseAnalyticsUtil.SendEvent("level_finish", obj.ToString());


        if (currentLevelOrder == 15)
        {
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_add_payment_info");
        } 
        else if (currentLevelOrder == 20)
        {
            FirebaseAnalyticsUtil.SendEvent("level_finish_20", string.Empty);
        }
        else if (currentLevelOrder == 25)
        {
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_rate");
        }
        else if (currentLevelOrder == 35)
        {
            FirebaseAnalyticsUtil.SendEvent("level_finish_35", string.Empty);
        }
        else if (currentLevelOrder == 50)
        {
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_level_achieved");
        }
        else if (currentLevelOrder == 60)
        {
            FirebaseAnalyticsUtil.SendEvent("level_finish_60", string.Empty);
        }
        else if (currentLevelOrder == 100)
        {
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_spent_credits");
        }

        // Clears the per-level counters after every read above; moving it earlier would send
        // zeros.
        UserBehaviour.Instance.Reset(Story.stickman);

    }


    /// <summary>
    /// A repeated wrong word is saved to progress only once. `IsAlreadyFound` is checked before
    /// `AddExtraWord` further down, which is what tells a new extra word from an old one.
    /// </summary>
    private void HandleWrongAnswerWord(UserAnswerState answerState)
    {
        if (!progressInfo.Contains(answerState.Word))
        {
            progressInfo.AddUserAnswer(answerState);
        }
        GameData.SaveProgress();

        inputAnswer.Clear();
        
        bool exist = ExtraWordsManager.IsAlreadyFound(answerState.Word);
        if (exist)
        {
            HandleExtraAlready();
        } else
        {
            hud.ShowCollectExtraAnim(answerState.Word);
        }

        // The callback releases both input guards, applies the absent letters from
        // `CheckUserAnswerChar` to the operating zone, and in frozen-optimization mode also
        // unfreezes letters and saves again.
        wordPreviewer.PlayWrongAnswerAnim(() =>
        {
            _freeze = false;
            _isHandlingInput = false;

            if (!string.IsNullOrEmpty(currentUselessLetter))
            {
                operatingZone.SetUserlessLetters(currentUselessLetter, false);
                currentUselessLetter = string.Empty;
                if (UserStrategy.IsFrozenOptimizationMode())
                {
                    operatingZone.UnfreezeLetters();
                    GameData.SaveProgress();
                }
            }

            operatingZone.LetterBoxOpenClicked();
            SoundHelper.DialogAppear();
           
            operatingZone.OnInputAnswerCleared();

            if (UserStrategy.ShouldShowCluesAreaGuide(currentLevelOrder, answerState) && !CPlayerPrefs.GetBool("clues_area_guide", false))
            {
                Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerBlowUp);
            }
        });

        UserBehaviour.Instance.RecordWrongLevel(currentLevelOrder, Story.stickman);

        ExtraWordsManager.AddExtraWord(answerState.Word, currentLevelOrder);

        hud.ResetHintShakeAnim();

        CheckShowSupplyBomb();
    }

    /// <summary>
    /// The zero-duration tweens set full opacity and zero scale at once. The sequence then waits
    /// 0.2 s, grows the badge over 0.4 s, holds 0.5 s and fades it over 0.6 s, all in unscaled
    /// time.
    /// </summary>
    private void HandleExtraAlready()
    {
        extraAlreadyFound.DOFade(1.0f, 0);
        extraAlreadyFound.transform.DOScale(0f, 0);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.2f);
        seq.Append(extraAlreadyFound.transform.DOScale(1.0f, 0.4f));
        seq.AppendInterval(0.5f);
        seq.Append(extraAlreadyFound.DOFade(0f, 0.6f));
        seq.SetUpdate(true);
    }

    /// <summary>
    /// Illegal words leave saved progress unchanged; only the input is cleared, and the guards are
    /// released after the shake animation.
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
        UserBehaviour.Instance.RecordIllegalLevel(currentLevelOrder, Story.stickman);

        CheckShowSupplyBomb();
    }

    /// <summary>
    /// A new limit of 3 or 4 is drawn on each call. A bomb is supplied only for the level-test B
    /// group, in the Synopsis or Main scene, on a level beyond the highest passed one.
    /// </summary>
    private void CheckShowSupplyBomb()
    {
        currentLevelIllegalNum++;

        int fromNum = 3;
        int toNum = 5;

        int illegalLimit = Random.Range(fromNum, toNum);//[3,4]
        string sceneName = SceneManager.GetActiveScene().name;

        if (UserStrategy.IsLevelTestBGroup() 
            && currentLevelIllegalNum >= illegalLimit)
        {
            if (sceneName == "Synopsis" || sceneName == "Main")
            {
                if (GameData.CurrentLevel > GameData.MaxPassedLevel)
                {
                    hud.SupplyBombAnim();
                    currentLevelIllegalNum = 0;
                    Reg.PlatformAPI.ReportRealTimeEvent("B_givebomb", currentLevelOrder.ToString(), string.Empty);
                    UserBehaviorUtil.TrackUserBehavior("game", "B_givebomb", currentLevelOrder.ToString());
                }
            }
        }
    }

    #endregion

    #region Button Clicks


    /// <summary>
    /// The operation guide is paused while any dialog is open and resumes when dialogs are cleared.
    /// </summary>
    private void OnDialogOpened(AppEvent<DialogType> evt)
    {
        operationGuide.IsPaused = true;
    }

    private void OnDialogCleared(AppEvent evt)
    {
        operationGuide.IsPaused = false;
    }

    private void OnShuffleClicked(AppEvent evt)
    {
        if (operatingZone != null)
        {
            operatingZone.Shuffle();
        }

        FirebaseAnalyticsUtil.recordUserBehavior("Play_shuffle");
    }

    /// <summary>
    /// Reveals a hint without spending currency, provided some answer letters are still unrevealed.
    /// </summary>
    private void OnUseHintFree(AppEvent evt)
    {
        if (progressInfo.HintLetter.Length < progressInfo.LengthOfAnswer)
        {
            DisplayHint();
            GameData.SaveProgress();
        }
    }

    /// <summary>
    /// Frozen letters take priority over removing letters. With no removable letters, the bomb
    /// falls back to revealing a hint flown from the bomb button. Otherwise the patch animation
    /// plays on each target box first and the removal follows 0.4 s later.
    /// </summary>
    private void OnBombClicked(AppEvent evt)
    {
        SoundHelper.Button();
        if (UserStrategy.IsFrozenOptimizationMode()
            && !string.IsNullOrEmpty(progressInfo.FrozenLetters))
        {
            OnUnfreeze();
            return;
        }

        var allUselessLetter = operatingZone.GetAllUselessletter();
        //无多余字母
        bool bombflag = false;
        if (string.IsNullOrEmpty(allUselessLetter))
        {
            OnHintClick(true);
            return;
        }
        if(null != operatingZone && null != operatingZone.GetBombDestinationLetterBoxs())
        {
            bombflag = true;

            foreach (LetterBox letterBox in operatingZone.GetBombDestinationLetterBoxs())
            {
                hud.ReadyBombPatchAnim(letterBox);
            }
        }
        if (bombflag)
        {
            Timer.Schedule(0.4f, () =>
            {
                OnBombClick(allUselessLetter);
            }, this);
        }
        else
        {
            OnBombClick(allUselessLetter);
        }
    }

    /// <summary>
    /// The first bomb of a level removes all but two removable letters, with a minimum of one;
    /// later bombs remove one. Example: 5 removable letters gives 3 removed, and 2 or 1 gives 1.
    /// Letters are taken from the start of the string.
    /// </summary>
    private void OnBombClick(string allUselessLetter)
    {
        var count = progressInfo.useBombCount == 0 ? (allUselessLetter.Length > 2 ? allUselessLetter.Length - 2 : 1) : 1;
        var bombLetter = allUselessLetter.Substring(0, count);
        AfterBombClick(bombLetter);
    }

    /// <summary>
    /// Before level 13 in free-bomb mode, only `BombButton.bl_isFree` counts: nothing happens
    /// without it, and there is no diamond or shop fallback. Otherwise the order is a free bomb,
    /// then 60 diamonds, then the shop dialog. Unfreezing does not raise `useBombCount`.
    /// </summary>
    private void OnUnfreeze()
    {
        bool hasFreeBomb = CurrencyManager.GetFreeBombCount() > 0;//先消耗免费的
        // 新手到13关为免费balabala模式
        if (UserStrategy.IsFreeBoomMode() && GameData.CurrentLevel < 13)
        {
            // 如果点击时免费道具小于0，则不使用
            hasFreeBomb = BombButton.bl_isFree;
            if (hasFreeBomb)
            {
                operatingZone.UnfreezeLetters();
                CurrencyManager.SubFreeBomb();
                GameData.SaveProgress();
                hud.OnFreeBombUsed();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "bomb", "free_unfreeze");
                BombButton.bl_isFree = false;
            }
        }
        else
        {
            // 新手到13关以后
            if (hasFreeBomb)
            {
                operatingZone.UnfreezeLetters();
                CurrencyManager.SubFreeBomb();
                GameData.SaveProgress();
                hud.OnFreeBombUsed();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "bomb", "free_unfreeze");
            }
            else if (CurrencyManager.DiamondCount >= 60)
            {
                operatingZone.UnfreezeLetters();
                CurrencyManager.SubDiamond(60);
                GameData.SaveProgress();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "bomb", "unfreeze");
                UserBehaviorUtil.TrackUserBehavior("game", "use_bomb", true);
                // 统计使用次数
                CPlayerPrefs.RecordUseHintOrBomb();
                CheckRecordFbEvent();
            }
            else
            {
                Reg.PlatformAPI.ReportEvent("game", "bomb", "lack");
                DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"));
            }
        }
    }

    /// <summary>
    /// Uses the same payment order as `OnUnfreeze`, but removes letters and raises `useBombCount`,
    /// which makes every later bomb in this level remove a single letter.
    /// </summary>
    private void AfterBombClick(string uselessLetter)
    {
        //先消耗免费的
        bool hasFreeBomb = CurrencyManager.GetFreeBombCount() > 0;
        // 新手到13关为免费balabala模式
        if (UserStrategy.IsFreeBoomMode() && GameData.CurrentLevel < 13)
        {
            // 如果点击时免费道具小于0，则不使用
            hasFreeBomb = BombButton.bl_isFree;
            if (hasFreeBomb)
            {
                operatingZone.SetUserlessLetters(uselessLetter, true);
                CurrencyManager.SubFreeBomb();
                progressInfo.useBombCount++;
                GameData.SaveProgress();
                hud.OnFreeBombUsed();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "bomb", "free");
                BombButton.bl_isFree = false;
            }
        }
        else
        {
            // 新手到13关以后
            if (hasFreeBomb)
            {
                operatingZone.SetUserlessLetters(uselessLetter, true);
                CurrencyManager.SubFreeBomb();
                progressInfo.useBombCount++;
                GameData.SaveProgress();
                hud.OnFreeBombUsed();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "bomb", "free");
            }
            else if (CurrencyManager.DiamondCount >= 60)
            {
                operatingZone.SetUserlessLetters(uselessLetter, true);
                CurrencyManager.SubDiamond(60);
                progressInfo.useBombCount++;
                GameData.SaveProgress();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "bomb", GameData.CurrentLevel.ToString());
                UserBehaviorUtil.TrackUserBehavior("game", "use_bomb", true);
                // 统计使用次数
                CPlayerPrefs.RecordUseHintOrBomb();
                CheckRecordFbEvent();
            }
            else
            {
                Reg.PlatformAPI.ReportEvent("game", "bomb", "lack");
                DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"));
            }
        }
    }
    /// <summary>
    /// The click position carried by the event is not used.
    /// </summary>
    private void OnHintClicked(AppEvent<Vector3> evt)
    {
        OnHintClick();
    }

    /// <summary>
    /// Outside free-bomb mode a plain hint never uses free bombs, because `hasFreeBomb` is only
    /// read for bomb fallbacks, so it costs 60 diamonds or opens the shop. Before level 13 in
    /// free-bomb mode, `bl_isFree` decides for both kinds. The diamond path does not raise
    /// `useBombCount`.
    /// </summary>
    private void OnHintClick(bool isBomb=false)
    {
        if (progressInfo.HintLetter.Length >= progressInfo.LengthOfAnswer)
        {
            return;
        }
        SoundHelper.Button();

        bool hasFreeBomb = false;
        if (isBomb)
        {
            hasFreeBomb = CurrencyManager.GetFreeBombCount() > 0;//先消耗免费的
        }

        // 新手到13关为免费balabala模式
        if (UserStrategy.IsFreeBoomMode() && GameData.CurrentLevel < 13)
        {
            // 如果点击时免费道具小于0，则不使用
            hasFreeBomb = BombButton.bl_isFree;

            if (hasFreeBomb)
            {
                DisplayHint(isBomb);
                CurrencyManager.SubFreeBomb();
                progressInfo.useBombCount++;
                GameData.SaveProgress();
                hud.OnFreeBombUsed();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "hint", GameData.CurrentLevel.ToString());
                UserBehaviorUtil.TrackUserBehavior("game", "use_hint", true);
                Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_search");
                BombButton.bl_isFree = false;
            }

        }
        else
        {
            if (hasFreeBomb)
            {
                DisplayHint(isBomb);
                CurrencyManager.SubFreeBomb();
                progressInfo.useBombCount++;
                GameData.SaveProgress();
                hud.OnFreeBombUsed();
                UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
                Reg.PlatformAPI.ReportEvent("game", "hint", GameData.CurrentLevel.ToString());
                UserBehaviorUtil.TrackUserBehavior("game", "use_hint", true);
                Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_search");
            }
            else if (CurrencyManager.DiamondCount >= 60)
            {
                DisplayHint(isBomb);
                CurrencyManager.SubDiamond(60);
                GameData.SaveProgress();
                Reg.PlatformAPI.ReportEvent("game", "hint", GameData.CurrentLevel.ToString());
                UserBehaviorUtil.TrackUserBehavior("game", "use_hint", true);
                Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_search");
                // 统计使用次数
                CPlayerPrefs.RecordUseHintOrBomb();
                CheckRecordFbEvent();

            }
            else
            {
                Reg.PlatformAPI.ReportEvent("game", "hint", "lack");
                DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"));
            }
        }
    }

    /// <summary>
    /// Fires only when the stored value equals 4; any other count sends nothing.
    /// </summary>
    private void CheckRecordFbEvent()
    {
        int bombedAndHintCount = CPlayerPrefs.GetInt("use_hint_and_bomd_count", 0);
        if (bombedAndHintCount == 4)
        {
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_content_view");
            FirebaseAnalyticsUtil.SendEvent("hintbomb_4", string.Empty);
        }
    }

    /// <summary>
    /// Reveals the first answer position whose letter appears more often up to that point than
    /// among the hint letters. Example: answer LEVEL with hints L and E skips L at 0 and E at 1 (1
    /// vs 1 each) and reveals V at 2. When every letter is hinted, nothing happens and `_freeze` is
    /// left as it was.
    /// </summary>
    private void DisplayHint(bool isBomb=false)
    {
        for (int i = 0; i < progressInfo.Answer.Length; i++)
        {
            char letter = progressInfo.Answer[i];
            int clueCount = progressInfo.Answer.Substring(0, i + 1).Count(c => c == letter);
            int hintCount = progressInfo.HintLetter.Count(c => c == letter);
            if (hintCount < clueCount)
            {
                _freeze = true;
                wordPreviewer.AppendHintLetter(letter, (int index) =>
                {
                    wordPreviewer.RevealHint(index, isBomb ? hud.GetBombButtonPosition() : hud.GetHintButtonPosition(), AfterHintDisplay);
                });

                UserBehaviour.Instance.RecordUseHint(currentLevelOrder, Story.stickman);
                break;
            }
        }
    }

    /// <summary>
    /// The player's placed letters are discarded after each hint so cells can be refilled around
    /// the revealed one. When hints now cover the whole answer, the word is submitted
    /// automatically.
    /// </summary>
    private void AfterHintDisplay()
    {
        inputAnswer.Clear();
        wordPreviewer.Reset();
        wordPreviewer.UpdateCursor();

        _freeze = false;
        operatingZone.OnInputAnswerCleared();
        if (progressInfo.HintLetter.Length == currentLevelVo.LengthOfAnswer)
        {
            _freeze = true;
            operatingZone.LetterBoxCloseClicked();
            Timer.Schedule(0.1f, HandleUserAnswer, this);
        }
    }

    /// <summary>
    /// The operating zone is updated only when `BackSpace` reports that a letter was removed from
    /// that cell.
    /// </summary>
    private void OnLetterBackSpace(AppEvent<int> eve)
    {
        int cell = eve.Data;
        if (inputAnswer.BackSpace(cell))
        {
            operatingZone.OnCellBackClicked(inputAnswer.Letters);
            Reg.PlatformAPI.ReportEvent("game", "undo", currentLevelOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("game", "back_space", true);
        }
    }

    /// <summary>
    /// The view is reused by calling `EnterLevel` only when the next level's need for the synopsis
    /// presentation (an object unlock or a drama tag) matches the current mode; otherwise the game
    /// scene is reloaded.
    /// </summary>
    private void OnGotoNextLevel(AppEvent evt)
    {
        if (UserStrategy.ShouldShowEscapeAnim())
        {
            SceneNavigator.GoGame(TransitionType.Flash, messageTracking);
        }
        else
        {
            LevelVO levelInfoByOrder = GameData.GetLevelInfoByOrder(GameData.CurrentLevel);
            bool equal = isSynopsis == (ObjectManager.IsUnlockingObjectAtLevel(GameData.CurrentLevel) || !string.IsNullOrEmpty(levelInfoByOrder.SceneDramaTag));
            if (equal)
            {
                EnterLevel();
            }
            else
            {
                SceneNavigator.GoGame(TransitionType.Flash, messageTracking);
            }
        }
    }

    /// <summary>
    /// While the `is_clue_free_coin_show` pref is true (its default), the free-coins dialog opens
    /// instead of an ad; otherwise a loaded rewarded video plays, or a toast reports that none is
    /// ready.
    /// </summary>
    private void OnFreeHintClicked(AppEvent evt)
    {
        if (CPlayerPrefs.GetBool("is_clue_free_coin_show", true))
        {
            DialogContext context = new DialogContext("game");
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, context);
            isFreeCoinRewarded = false;
        }
        else
        {

            if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
            {
                MonoSingleton<FreeCoinRewardUtil>.Instance.AdjustCounterOnWatching();
                isFreeCoinRewarded = false;
                VideoController.Instance.TryLookVideo("free_coins");
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint");
    }

    private void OnFreeHintLoaded(AppEvent evt)
    {
        MonoSingleton<FreeCoinRewardUtil>.Instance.OnFreeHintLoaded();
        hud.ShowFreeCoinsButton();
    }

    private void OnFreeHintRewarded(AppEvent evt)
    {
        isFreeCoinRewarded = true;
        Reg.PlatformAPI.ReportEvent("game", "freehint", "rewarded");
    }

    /// <summary>
    /// A claim dialog is shown only when the reward event arrived before close; closing without a
    /// reward does nothing.
    /// </summary>
    private void OnFreeHintClosed(AppEvent evt)
    {
        if (isFreeCoinRewarded)
        {
            isFreeCoinRewarded = false;
            FreeCoinsClamDialogContext contextDialog = new FreeCoinsClamDialogContext();
            contextDialog.coins = MonoSingleton<FreeCoinRewardUtil>.Instance.GetRewardNum();
            contextDialog.type = FreeCoinsType.VideoReward;
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, contextDialog);
            Reg.PlatformAPI.RecordFbAppEvent("fb_mobile_achievement_unlocked");
            FirebaseAnalyticsUtil.SendEvent("freehint_1", string.Empty);
        }
    }

    /// <summary>
    /// The floating video ad is created only when the level-clear interstitial will not be shown or
    /// is not loaded, so `GetFloatVideoAd` can return null.
    /// </summary>
    private void PreLoadFloatVideoAds()
    {
        if (!UserStrategy.ShouldShowInterstialAd(GameData.CurrentLevel) || !AppInterstialAd.isAdLoadedWhenShow(AppInterstialAd.Placement.LevelClearInterstial))
        {
            GameObject obj = FloatVideoAd.createObject(gameObject);
            if (obj)
            {
                floatVideoAd = obj.GetComponent<FloatVideoAd>();
            }
        }
    }

    private void PreLoadInHouseAdsInFinal()
    {
        if (UserStrategy.IsShowInHouseAdInFinal())
        {
            inHouseAdLargeImg = new InHouseAdLargeImg();
            inHouseAdLargeImg.preload();
        }
    }

    public FloatVideoAd GetFloatVideoAd()
    {
        return floatVideoAd;
    }

    public InHouseAdLargeImg GetInHouseAdLargeImg()
    {
        return inHouseAdLargeImg;
    }

    /// <summary>
    /// Only in new play mode. For levels 3 to 20 the offer rolls at 60% on the third failure and
    /// 80% after that; for levels 21 to 100 it rolls at 80% from the seventh failure on. Other
    /// levels never offer.
    /// </summary>
    private void CheckFreeBomb()
    {
        if (!UserStrategy.isNewPlayMode()){
           return;
        }
        resetCount++;
        var level = GameData.CurrentLevel;
        if (3 <= level && level <= 20)
        {
            if (resetCount == 3)
            {
                GetFreeBombDialog(60f / 100f);
            }
            else if (resetCount > 3)
            {
                GetFreeBombDialog(80f / 100f);
            }
        }
        else if (20 < level && level <= 100)
        {
            if (resetCount >= 7)
            {
                GetFreeBombDialog(80f / 100f);
            }
        }
    }

    /// <summary>
    /// No roll happens when no letters are removable, so `resetCount` keeps growing. A successful
    /// roll shows the dialog and restarts the count.
    /// </summary>
    private void GetFreeBombDialog(float probability)
    {
        var allUselessLetter = operatingZone.GetAllUselessletter();
        //无多余字母
        if (string.IsNullOrEmpty(allUselessLetter))
        {
            return;
        }

        if (RandomUtil.GetBool(probability))
        {
            DialogManager.ShowDialog(DialogType.FreeBombDialog, new DialogContext("main"));
            resetCount = 0;
        }
    }

    /// <summary>
    /// Uses the same letter count as `OnBombClick` but spends no currency and leaves `useBombCount`
    /// unchanged, so the next bomb may still remove letters in bulk.
    /// </summary>
    private void UseFreeBomb(AppEvent evt)
    {
        var allUselessLetter = operatingZone.GetAllUselessletter();
        //无多余字母
        if (string.IsNullOrEmpty(allUselessLetter))
        {
            return;
        }
        SoundHelper.Button();
        var count = progressInfo.useBombCount == 0 ? (allUselessLetter.Length > 2 ? allUselessLetter.Length - 2 : 1) : 1;
        var bombLetter = allUselessLetter.Substring(0, count);
        operatingZone.SetUserlessLetters(bombLetter, true);
        GameData.SaveProgress();
        UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
        Reg.PlatformAPI.ReportEvent("game", "bomb", "free");
    }
    #endregion
}
