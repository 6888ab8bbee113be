/*
 * Collects static rules that decide, mostly from a level number, which buttons, guides and ads the
 * game shows and what rewards it grants. Some rules read server triggers from ConfigController and
 * fall back to fixed values when a trigger is missing. Others read test groups from the platform
 * API. Persistent state such as the launch count, lucky-spin count and guide flags lives in
 * CPlayerPrefs, and each write is followed by Save. The static constructor records a launch the
 * first time the class is used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class UserStrategy
{
    public const string PREF_KEY_LAUNCH_COUNT = "us_launch_count";
    public const string PREF_KEY_FIRST_LAUNCH_TIME = "us_first_launch_time";
    public const string PREF_KEY_LUCKY_SPINNED = "us_lucky_spinned";

    public const string PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ = "is_dynamic_answer_level_";
    public const string PREF_KEY_DYNAMIC_ANSWER_LEVEL_ = "dynamic_kept_answer_level_";
    public const string PREF_KEY_DONE_CLUES_AREA_GUIDE = "clues_area_guide";
    public const string PREF_KEY_DONE_GUIDE_COLOR_CLICK = "color_click_guide_done";

    private static int launchCount;
    private static int spinnedCount;

    /// <summary>
    /// Launch runs once per process here, on first use of the class, so launchCount includes the
    /// current run.
    /// </summary>
    static UserStrategy()
    {
        Launch();
        spinnedCount = CPlayerPrefs.GetInt(PREF_KEY_LUCKY_SPINNED, 0);
    }

    /// <summary>
    /// True only when the stored count was 0 before this run's Launch.
    /// </summary>
    public static bool IsFirstLaunch()
    {
        return launchCount <= 1;
    }

    public static bool IsFirstLuckySpin()
    {
        return spinnedCount == 0;
    }

    /// <summary>
    /// The keyword stored by AndroidAdBridge wins; the platform's user keyword is used only when
    /// the stored one is empty. Both lookups are reported as events. Matching ignores case:
    /// "change" selects the uniform story, and anything else, including empty, selects stickman.
    /// </summary>
    public static Story GetLauncherKeyword()
    {
        string keyword = CPlayerPrefs.GetString("launcher_keyword", string.Empty);
        Reg.PlatformAPI.ReportEvent("UserKeyword", "unity_" + keyword, string.Empty);
        if (string.IsNullOrEmpty(keyword))
        {
            string uniqueKeyword = Reg.PlatformAPI.getUserKeyword();
            Reg.PlatformAPI.ReportEvent("UserKeyword", "u_a_" + uniqueKeyword, string.Empty);
            if (!string.IsNullOrEmpty(uniqueKeyword))
            {
                keyword = uniqueKeyword;
            }
        }
        switch (keyword.ToLower())
        {
            case "change":
                return Story.uniform;
            case "local":
                return Story.stickman;
            default:
                return Story.stickman;
        }
    }

    /// <summary>
    /// Clamps to 5..20: 3 becomes 5, 12 stays 12, and 30 becomes 20. CalculateAnimDiamond clamps to
    /// 3..8 the same way.
    /// </summary>
    public static int CalculateAnimCoinsFinishPage(int coins)
    {
        return Mathf.Max(Mathf.Min(coins, 20), 5);
    }

    public static int CalculateAnimDiamond(int diamond)
    {
        return Mathf.Min(Mathf.Max(diamond, 3), 8);
    }

    public static void MarkSpinned()
    {
        spinnedCount++;
        CPlayerPrefs.SetInt(PREF_KEY_LUCKY_SPINNED, spinnedCount);
        CPlayerPrefs.Save();
    }

    /// <summary>
    /// The first-launch time is written only when the count reaches 1. It is stored as DateTime
    /// ticks in a string, which GetFirstLaunchTime parses back.
    /// </summary>
    public static void Launch()
    {
        launchCount = CPlayerPrefs.GetInt(PREF_KEY_LAUNCH_COUNT, 0) + 1;
        if (launchCount == 1)
        {
            CPlayerPrefs.SetString(PREF_KEY_FIRST_LAUNCH_TIME, DateTime.Now.Ticks.ToString());
        }
        CPlayerPrefs.SetInt(PREF_KEY_LAUNCH_COUNT, launchCount);
        CPlayerPrefs.Save();
    }

    public static DateTime GetFirstLaunchTime()
    {
        string ticksStr = CPlayerPrefs.GetString(PREF_KEY_FIRST_LAUNCH_TIME,null);
        // With no stored time, the current time is returned, so callers see zero elapsed time.
        if (string.IsNullOrEmpty(ticksStr))
        {
            return DateTime.Now;
        }
        long ticks = Convert.ToInt64(ticksStr);
        return new DateTime(ticks);
    }

    #region level complete advertisement

    /// <summary>
    /// With a "levelReward" trigger, the server list decides for levels above 10. Otherwise, levels
    /// from 10 up show the ad when the last digit is 2, 4, 7 or 9, so 12 and 19 show but 15 and 9
    /// do not.
    /// </summary>
    public static bool ShouldShowLevelClearAd(int level)
    {
        if (IsControlByServer())
        {
            return level > 10 && ShouldShowLevelRewardAdByServer(level);
        }
        if (level < 10)
        {
            return false;
        }
        int mod = level % 10;
        return mod == 2 || mod == 4 || mod == 7 || mod == 9;
    }

    /// <summary>
    /// Reads watch_ad_bonus from the "levelReward" trigger and returns 25 when the trigger is
    /// absent.
    /// </summary>
    public static int GetLevelClearRewardCount()
    {
        if (ConfigController.GetTrigger("levelReward") != null)
        {
            var levelReward = ConfigController.GetTrigger("levelReward");
            return levelReward != null ? levelReward["watch_ad_bonus"].AsInt : 25;
        }
        else
        {
            return 25;
        }
    }

    #endregion

    #region chapter complete advertisement

    /// <summary>
    /// Every tenth level from 10 on ends a chapter: 10, 20, 30 and so on.
    /// </summary>
    public static bool IsChapterEnd(int level)
    {
        return level >= 10 && level % 10 == 0;
    }

    public static int GetChapterClearRewardCount()
    {
        if (ConfigController.GetTrigger("chapter") != null)
        {
            var chapter = ConfigController.GetTrigger("chapter");
            return chapter != null ? chapter["clear_reward"].AsInt : 16;
        }
        else
        {
            return 16;
        }
    }

    /// <summary>
    /// Without the trigger the multiple is 2; with it, chapter_multiple is read.
    /// </summary>
    public static int GetChapterRewardMultiple()
    {
        if (ConfigController.GetTrigger("levelReward") != null)
        {
            var levelReward = ConfigController.GetTrigger("levelReward");
            return levelReward != null ? levelReward["chapter_multiple"].AsInt : 3;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// Loads just before and at each chapter end: levels 9 and 10, then every level ending in 9 or
    /// 0, such as 19, 20, 29 and 30.
    /// </summary>
    public static bool ShouldLoadChapterClearAd(int level)
    {
        if (level <= 10)
        {
            return level > 8;
        }

        return (level % 10 > 8) || level % 10 == 0;
    }

    #endregion

    #region interstrial advertisement

    static bool IsControlByServer()
    {
        return ConfigController.GetTrigger("levelReward") != null;
    }

    /// <summary>
    /// Treats the "levelReward" trigger as an array of last digits, and the level shows the ad when
    /// its last digit equals any entry. Any exception, including a failed cast when the trigger is
    /// not an array, leaves the result false.
    /// </summary>
    static bool ShouldShowLevelRewardAdByServer(int level)
    {
        bool bShow = false;
        try
        {
            JSONArray lvReward = (JSONArray)ConfigController.GetTrigger("levelReward");
            if (lvReward != null)
            {
                foreach (JSONNode item in lvReward)
                {
                    if (level % 10 == item.AsInt)
                    {
                        bShow = true;
                        break;
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }

        return bShow;
    }

    /// <summary>
    /// When the interval setting is 1 or more and CPlayerPrefs says the interval has not passed,
    /// the level rule is skipped and no ad is shown.
    /// </summary>
    public static bool ShouldShowInterstialAd(int level)
    {
        Reg.PlatformAPI.PrintLog(ConfigController.GetInterstialIntervalEnable().ToString());
        if(ConfigController.GetInterstialIntervalEnable()>=1 && !CPlayerPrefs.IsOverInterstialInterval())
        {
            return false;
        }
        return ShouldLoadInterstialAd(level);
    }

    public static bool ShouldLoadInterstialAd(int level)
    {
        List<AdMultipleInfo> result = GetInterstialTimesMultiple();
        return ShouldShowInterstialAdByLevel(level, result);
    }

    /// <summary>
    /// Each entry of the trigger's multiple array becomes a tier with a level limit and a divisor.
    /// Without the trigger, the tiers are (20, 50), (80, 3) and (1000, 1).
    /// </summary>
    private static List<AdMultipleInfo> GetInterstialTimesMultiple()
    {
        JSONNode interstialTrigger = ConfigController.GetTrigger("interstial");
        if (interstialTrigger != null)
        {
            List<AdMultipleInfo> list = new List<AdMultipleInfo>();
            JSONArray multipleArray = interstialTrigger["multiple"].AsArray;
            for (int i = 0; i < multipleArray.Count; i++)
            {
                JSONNode multipleItem = multipleArray[i];
                if (multipleItem != null)
                {
                    AdMultipleInfo info = new AdMultipleInfo();
                    info.level = multipleItem["level"].AsInt;
                    info.times = multipleItem["times"].AsInt;
                    list.Add(info);
                }
            }
            return list;
        }
        else
        {
            List<AdMultipleInfo> list = new List<AdMultipleInfo>();
            list.Add(new AdMultipleInfo() { level = 20, times = 50 });
            list.Add(new AdMultipleInfo() { level = 80, times = 3 });
            list.Add(new AdMultipleInfo() { level = 1000, times = 1 });
            return list;
        }
    }

    private static bool ShouldShowInterstialAdByLevel(int level, List<AdMultipleInfo> result)
    {
        Reg.PlatformAPI.PrintLog(result.ToString());
        if (result == null || result.Count == 0)
        {
            return false;
        }
        // Sorting in place by level makes the first tier whose limit is at least the level apply.
        // With the default tiers, level 15 uses divisor 50 and shows nothing, and level 30 uses 3
        // and shows. Level 500 uses 1 and always shows, while level 1500 matches no tier and
        // returns false.
        result.Sort(delegate(AdMultipleInfo x, AdMultipleInfo y)
        {
            return x.level.CompareTo(y.level);
        });

        foreach (AdMultipleInfo info in result)
        {
            if (level <= info.level)
            {
                Reg.PlatformAPI.PrintLog(level + "," + info.times + "," + (level % info.times));
                return level % info.times == 0;
            }
        }
        return false;
    }

	public static bool ShouldShowShuffleBtn(int level)
	{
		return level > 4;
	}

    public static bool ShouldShowHintBtn(int level)
	{
		return level > 4;
	}

    public static bool ShouldShowFreeHintBtn(int level)
    {
        return level > 4;
    }

    public static bool ShouldShowBombBtn(int level)
    {
        return level > 3;
    }

    public static bool ShouldShuffle(int level)
    {
        return level != 11;
    }

    public static bool ShouldShowLuckySpinBtn(int level)
    {
        return level != 3;
    }

    public static bool ShouldExtraBtn(int level)
    {
        return level >= 1;
    }

    public static bool ShouldHowToPlayBtn(int level)
    {
        return level > 3;
    }

    public static bool IsGuideInOperationZone(int level)
    {
        return level == 1;
    }

	public static bool IsGuideInHowPlay(int level){
		return level >= 4;
	}
	
	/// <summary>
	/// Rating is offered only at orders 22, 51 and 101.
	/// </summary>
	public static bool IsShowRateUs(int order)
	{
		return order == 51 || order == 22 || order == 101;
	}

    public static bool IsDnyamicAnswer(int level)
    {
        return level == 3;
    }

    public static void DoneDnaymicAnswer(int level)
    {
        CPlayerPrefs.SetBool(PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ + level, true);
        CPlayerPrefs.Save();
    }

    /// <summary>
    /// For level 3, until DoneDnaymicAnswer is called, each call picks EAT when current contains C
    /// and CAT otherwise, and overwrites the stored answer. After that call, the stored answer is
    /// returned. Other levels get current back.
    /// </summary>
    public static string GetDnaymicAnswer(int level, string current)
    {
        string answer = current;
        if (!CPlayerPrefs.GetBool(PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ + level, false))
        {
            if (level == 3)
            {
                answer = current.Contains("C") ? "EAT" : "CAT";
                CPlayerPrefs.SetString(PREF_KEY_DYNAMIC_ANSWER_LEVEL_ + level, answer);
                CPlayerPrefs.Save();
            }
        }
        else
        {
            if (level == 3)
            {
                answer = CPlayerPrefs.GetString(PREF_KEY_DYNAMIC_ANSWER_LEVEL_ + level, null);
            }
        }
        return answer;
    }

    public static bool ShouldShowCluesAreaGuide(int level, UserAnswerState answerState)
    {
        return level == 3;
    }

    public static void DoneCluesAreaGuide()
    {
        CPlayerPrefs.SetBool(PREF_KEY_DONE_CLUES_AREA_GUIDE, true);
        CPlayerPrefs.Save();
    }

    public static void DoneColorClickGuide()
    {
        CPlayerPrefs.SetBool(PREF_KEY_DONE_GUIDE_COLOR_CLICK, true);
        CPlayerPrefs.Save();
    }

    /// <summary>
    /// Chapter-end levels use the chapter reward; other levels reward the length of their answer.
    /// </summary>
    public static int GetRewardDiamondsByLevel(int levelOrder)
    {
        if (IsChapterEnd(levelOrder))
        {
            return GetChapterClearRewardCount();
        }
        LevelVO levelVO = GameData.GetLevelInfoByOrder(levelOrder);
        return levelVO.LengthOfAnswer;
    }

    /// <summary>
    /// Level 1 is fixed at 60.
    /// </summary>
    public static int GetCurrentLevelRewardDiamonds()
    {
        return GameData.CurrentLevel == 1 ? 60 : GetRewardDiamondsByLevel(GameData.CurrentLevel);
    }

    public static bool ShouldShowEscapeAnim()
    {
        return !GameData.IsEscaped && GameData.CurrentLevel >= GameData.ESAPE_LEVEL;
    }

    #endregion 
    public static bool isNewPlayMode()
    {
        return  Reg.PlatformAPI.GetPlayTestMode()==2;
    }

    public static int GetLevelTestGroup()
    {
        return Reg.PlatformAPI.GetLevelTestGroup();
    }

    /// <summary>
    /// True only for test group 2 while the current level is 9 through 13.
    /// </summary>
    public static bool IsLevelTestBGroup()
    {
        if (GetLevelTestGroup() == 2 && GameData.CurrentLevel >= 9 && GameData.CurrentLevel <= 13)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Shown at most once, and only when notifications are off and no dialog is open. The flag is
    /// saved before the dialog opens.
    /// </summary>
    public static void ShowNotificationGuide()
    {
        if (!CPlayerPrefs.GetBool(PrefKeys.PREF_KEY_SHOWN_NOTIFICATIN_GUIDE, false) && !GameOptions.Instance.IsNotificationOn && !DialogManager.IsDialogShowing())
        {
            CPlayerPrefs.SetBool(PrefKeys.PREF_KEY_SHOWN_NOTIFICATIN_GUIDE, true);
            CPlayerPrefs.Save();
            DialogManager.ShowDialog(DialogType.NotificationGuideDialog, new DialogContext("main"));
        }
    }

    /// <summary>
    /// From level 20 on, levels ending in 3 or 8, such as 23 and 28, show the float ad.
    /// </summary>
    public static  bool IsShowFloatAd()
    {
        if (GameData.CurrentLevel >= 20)
        {
            if (GameData.CurrentLevel % 10 == 3 || GameData.CurrentLevel % 10 == 8)
            {
                return true;
            }
        }
        return false;
    }

    public static  bool IsShowInHouseAdInFinal()
    {
        if (GameData.IsLastLevel(GameData.CurrentLevel))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Test groups: 2 is frozen optimization, 3 is free boom, and 1 or below is normal.
    /// </summary>
    public static  bool IsFrozenOptimizationMode()
    {
        return Reg.PlatformAPI.GetFrozenAndBoomTestGroup() == 2;
    }

    public static bool IsFreeBoomMode()
    {
        return Reg.PlatformAPI.GetFrozenAndBoomTestGroup() == 3;
    }

    public static bool IsNormalMode()
    {
        return Reg.PlatformAPI.GetFrozenAndBoomTestGroup() <= 1;
    }

}
