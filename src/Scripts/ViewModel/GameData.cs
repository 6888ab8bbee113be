/*
 * Static store for main-game state. It keeps the current level, highest passed level and
 * side-story level in CPlayerPrefs, board progress in cached .dat files, and chapter, level and
 * word-list assets. Init loads levels, prefs, word lists, supply-letter weights and progress. It
 * then calls CheckUserGroup, which picks the chapter file for the test group and rebuilds
 * ChapterInfos, and order-to-Id lookups walk that list. Win, TryGotoLevel and SideStoryWin move
 * the position and regenerate progress.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GameData {
    public static int ESAPE_LEVEL = 521;

    /// <summary>
    /// Keyed by word length; only lengths 3 to 10 that have an asset are present.
    /// </summary>
    private static Dictionary<int, WordListVO> wordListDict    = new Dictionary<int, WordListVO>();
    public static  List<ChapterInfo>           ChapterInfos    = new List<ChapterInfo>();
    public static  List<SupplyLetter>          SupplyLetters   = new List<SupplyLetter>();
    private static GameVO                      gameVO;
    private static GameLevelVOList             levelVoList;
    private static int                         mCurrentLevel;
    private static int                         mSideStoryCurrentLevel;
    private static int                         mMaxPassedLevel;
    public static LevelProgressInfo LevelProgressInfo { get; set; }
    public static LevelProgressInfo SideStoryLevelProgressInfo { get; set; }

    public static int CurrentLevel {
        get { return mCurrentLevel; }
        set { mCurrentLevel = value; }
    }

    public static int MaxPassedLevel {
        get { return mMaxPassedLevel; }
        set { mMaxPassedLevel = value; }
    }

    public static int SideStoryCurrentLevel {
        get { return mSideStoryCurrentLevel; }
        set { mSideStoryCurrentLevel = value; }
    }

    public static bool IsEscaped => CPlayerPrefs.GetBool("pref_key_escaped", false);

    public static void Init() {
        levelVoList = Resources.Load<GameLevelVOList>("Levels/GameLevels");

        mMaxPassedLevel   = CPlayerPrefs.GetInt("max_passed_level", 0);
        mCurrentLevel     = CPlayerPrefs.GetInt("current_level", mMaxPassedLevel + 1);
        mSideStoryCurrentLevel      = CPlayerPrefs.GetInt("side_story_current_level", 1);

        LoadWordDictionary();
        GetSupplyLetter();
        LoadProgress();
        CheckUserGroup();
    }

    /// <summary>
    /// Progress is also regenerated when its letters can no longer form the answer, or when it
    /// already holds the correct answer.
    /// </summary>
    private static void TryUpdateProgress() {
        //若是第一次玩游戏，或是currentLevel與MaxLevel不同(代表中間有換題目)則換題目進度
        if (LevelProgressInfo      == null || mCurrentLevel != LevelProgressInfo.LevelOrder
            || !LevelProgressInfo.LettersContainAnswer() || LevelProgressInfo.IncludeCorrectAnswer()) {
            LevelProgressInfo = global::LevelProgressInfo.GenerateInfo(mCurrentLevel);
            SaveProgress();
        }
    }

    public static void CheckUserGroup() {
        // When the update check fails, no chapter file is loaded, ChapterInfos stays as it was and
        // progress is not rechecked during Init.
        if (!TestStrategy.CheckLevelsUpdate()) return;
        var fileName = "";

        // Groups B to H each have their own chapter file. Any other group, or a group whose file
        // does not load, falls back to Levels/GameChapters.
        switch (TestStrategy.CurrentGroup) {
            case TestGroup.B:
                fileName = "Levels/GameChapters_B";
                break;

            case TestGroup.C:
                fileName = "Levels/GameChapters_C";
                break;

            case TestGroup.D:
                fileName = "Levels/GameChapters_D";
                break;
            case TestGroup.E:
                fileName = "Levels/GameChapters_E";
                break;
            case TestGroup.F:
                fileName = "Levels/GameChapters_F";
                break;
            case TestGroup.G:
                fileName = "Levels/GameChapters_G";
                break;
            case TestGroup.H:
                fileName = "Levels/GameChapters_H";
                break;

            default:
                fileName = "Levels/GameChapters";
                break;
        }

        gameVO = Resources.Load<GameVO>(fileName);
        
        if(gameVO == null)
            gameVO = Resources.Load<GameVO>("Levels/GameChapters");

        ChapterInfos.Clear();
        
        var chapters = gameVO.Chapters;
        if (chapters != null)
        {
            foreach( var chapter in chapters )
            {
                ChapterInfos.Add( new ChapterInfo( chapter ) );
            }
        }
        TryUpdateProgress();
    }

    //字典是分長度的，
    private static void LoadWordDictionary() {
        // Loads Levels/words_3 to words_10 and skips lengths that have no asset.
        for (int i = 3; i <= 10; i++) {
            var words = Resources.Load<WordListVO>($"Levels/words_{i}");
            if (null != words) {
                wordListDict[i] = words;
            }
        }
    }

    /// <summary>
    /// Searches only the list for the word's length, so a word shorter than 3 or longer than 10
    /// letters is never found.
    /// </summary>
    public static bool ContainsWord(string word) {
        var length = word.Length;
        return wordListDict.ContainsKey(length) && wordListDict[length].Words.Contains(word);
    }

    /// <summary>
    /// MaxPassedLevel rises, and MaxPassedLevelChanged is dispatched, only for a new highest level.
    /// Replaying an older level still advances CurrentLevel by one.
    /// </summary>
    public static void Win(int level) {
        if (level > MaxPassedLevel) {
            MaxPassedLevel = level;
            CPlayerPrefs.SetInt("max_passed_level", MaxPassedLevel);
            Reg.EventDispatcher.DispatchEvent(AppEventType.MaxPassedLevelChanged, MaxPassedLevel);
        }

        GotoNext();
    }

    /// <summary>
    /// At the last level CurrentLevel stays where it is, but its progress is still regenerated.
    /// </summary>
    private static void GotoNext() {
        var nextLevel = CurrentLevel + 1;
        if (nextLevel <= gameVO.NumberOfLevels) {
            CurrentLevel = nextLevel;
            CPlayerPrefs.SetInt("current_level", nextLevel);
            CPlayerPrefs.Save();
        }

        LevelProgressInfo = global::LevelProgressInfo.GenerateInfo(mCurrentLevel);
        SaveProgress();
    }

    public static void SaveProgress() => CacheUtil.Save(LevelProgressInfo, "lvlpgr.dat");

    public static void LoadProgress() {
        // While the v3 flag is unset, the first call only sets the flag and loads nothing, leaving
        // progress null.
        if (CPlayerPrefs.GetBool("is_clear_progress_v3", true)) {
            CPlayerPrefs.SetBool("is_clear_progress_v3", false);
            return;
        }

        LevelProgressInfo = CacheUtil.Load<LevelProgressInfo>("lvlpgr.dat");
    }

    /// <summary>
    /// Maps an order to a level Id through its offset within the chapter; for example, order 25 in
    /// a chapter starting at 21 reads levels[4]. Returns null when no chapter covers the order.
    /// </summary>
    public static LevelVO GetLevelInfoByOrder(int levelOrder) {
        var chapterInfo = GetChapterByLevel(levelOrder);
        if (chapterInfo != null) {
            int index     = chapterInfo.levels[levelOrder - chapterInfo.startLevel];
            var levelVo = GetLevelInfoById(index);
            return levelVo;
        }

        return null;
    }

    public static LevelVO GetLevelInfoById(int levelId) => levelVoList.Levels.Find(x => x.Id == levelId);

    /// <summary>
    /// Returns the first chapter whose start-to-end range contains the order.
    /// </summary>
    public static ChapterInfo GetChapterByLevel(int levelOrder) {
        foreach (var chapterInfo in ChapterInfos) {
            if (levelOrder >= chapterInfo.startLevel && levelOrder <= chapterInfo.endLevel) {
                return chapterInfo;
            }
        }

        return null;
    }

    private static void GetSupplyLetter() {
        SupplyLetters.Clear();

        // Each entry under data in letters_appear that SupplyLetter.ParseInfo accepts becomes a
        // weighted candidate.
        var ta     = Resources.Load<TextAsset>("Configs/letters_appear");
        var model = JSON.Parse(ta.text);

        foreach (JSONNode itemData in model["data"].AsArray) {
            var info = SupplyLetter.ParseInfo(itemData);
            if (info != null) {
                SupplyLetters.Add(info);
            }
        }
    }

    /// <summary>
    /// 四字母拚不出單字時給一個字母
    /// </summary>
    /// <param name="except">句子中有使用到的字母</param>
    /// <returns></returns>
    public static string GetSupplyLetter(string except) {
        float      totalChance = 0;
        var supplyLetters  = new List<SupplyLetter>();

        // Letters that appear, in upper case, in except are dropped before the weights are summed.
        foreach (var supplyLetter in SupplyLetters) {
            if (except.Contains(supplyLetter.letter.ToUpper()))
                continue;

            totalChance += supplyLetter.chance;
            supplyLetters.Add(supplyLetter);
        }

        var letter = string.Empty;
        // Weighted pick: with weights A 2, B 1 and C 1, a roll of 1.5 gives A, 2.5 gives B after
        // subtracting 2, and 3.5 gives C. When every letter is excluded, the result is an empty
        // string.
        var chance = Random.Range(0, totalChance);
        foreach (var supplyLetter in supplyLetters) {
            if (chance < supplyLetter.chance) {
                letter = supplyLetter.letter.ToUpper();
                break;
            }

            chance -= supplyLetter.chance;
        }

        return letter;
    }

    /// <summary>
    /// For example, order 12 with Id 345 gives L0012_0345; an order with no level uses Id 0.
    /// </summary>
    public static string GetLevelName(int order) {
        var levelVo = GetLevelInfoByOrder(order);
        return string.Format("L{0:D4}_{1:D4}", order, levelVo == null ? 0 : levelVo.Id);
    }

    /// <summary>
    /// 檢查傳入關卡編號，
    /// 如果大於最大關卡編號，return false
    /// </summary>
    /// <param name="levelOrder"></param>
    /// <returns></returns>
    public static bool TryGotoLevel(int levelOrder) {
        // Allows any order up to one past the highest passed level, capped at the level count; for
        // example, a highest passed level of 9 allows up to 10.
        var maxLevelOrder = Mathf.Min(gameVO.NumberOfLevels, MaxPassedLevel + 1);
        if (levelOrder > maxLevelOrder) return false;

        CurrentLevel = levelOrder;
        CPlayerPrefs.SetInt("current_level", CurrentLevel);
        TryUpdateProgress();
        return true;
    }

    public static int GetLevelsCount() => gameVO.NumberOfLevels;

    public static bool IsLastLevel(int order) => order >= gameVO.NumberOfLevels;

    /// <summary>
    /// Uses cached side-story progress and generates new progress only when none is cached.
    /// </summary>
    public static void InitSdeStory() {
        SideStoryLevelProgressInfo = CacheUtil.Load<LevelProgressInfo>("sidelvlpgr.dat");
        if (SideStoryLevelProgressInfo == null)
            TryUpdateSideStoryProgress();
    }

    private static void TryUpdateSideStoryProgress() {
        // Side-story progress is generated for the level offset by 20000; for example, side level
        // 3 gives 20003.
        SideStoryLevelProgressInfo = global::LevelProgressInfo.GenerateSideStoryInfo(mSideStoryCurrentLevel + 20000);
        SaveSideProgress();
    }

    public static void SaveSideProgress() => CacheUtil.Save(SideStoryLevelProgressInfo, "sidelvlpgr.dat");

    public static void SideStoryWin(int levelOrder) {
        var nextLevel = levelOrder + 1;
        // The side story stops advancing at level 6, so winning level 6 regenerates level 6's
        // progress.
        if (nextLevel <= 6) {
            SideStoryCurrentLevel = nextLevel;
            CPlayerPrefs.SetInt("side_story_current_level", nextLevel);
            CPlayerPrefs.Save();
        }

        SideStoryLevelProgressInfo = global::LevelProgressInfo.GenerateSideStoryInfo(SideStoryCurrentLevel + 20000);
        SaveSideProgress();
    }

    /// <summary>
    /// Compares whole days between the two times. Exactly one day returns the stored
    /// landing_reward_count, which defaults to 1. More than one day returns 1 without writing it
    /// back, and less than one day, or a negative span, returns 0.
    /// </summary>
    public static int GetLandCount(System.DateTime currentDateTime, System.DateTime lastDateTime) {
        var activityCount = CPlayerPrefs.GetInt("landing_reward_count", 1);

        var span = currentDateTime - lastDateTime;
        if (span.Days == 1) {
            return activityCount;
        }
        else if (span.Days > 1) {
            activityCount = 1;
            return activityCount;
        }

        return 0;
        
    }
}
