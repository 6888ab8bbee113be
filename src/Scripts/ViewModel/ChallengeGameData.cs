/*
 * Tracks challenge-mode position as a day and a level within that day, with three levels per day,
 * stored in CPlayerPrefs. The in-progress board is cached in cglvlpgr.dat. Init must run first: it
 * loads the day list, clamps the stored day to the last available day, then loads or generates
 * progress. OnWin advances the level, or after level 3 moves to level 1 of the next day and stamps
 * the time that CountinueToPlay checks.
 */
using System;
using UnityEngine;

public static class ChallengeGameData {
  private static ChallengeVOList challengeVoList;
  public static  ChallengeLevelProgressInfo LevelProgressInfo { get; set; }

    public static int mCurrentDay; //本層day
    public static int mCurrentLevel; //本層level

    public static int CurrentDay
    {
        get { return mCurrentDay; }
    }

    public static int CurrentLevel
    {
        get { return mCurrentLevel; }
    }

  public static void Init() {
    challengeVoList = Resources.Load<ChallengeVOList>("Levels/ChallengeLevels");
    mCurrentDay        =  CPlayerPrefs.GetInt("challenge_current_day", 1);
    mCurrentLevel      =  CPlayerPrefs.GetInt("challenge_current_level", 1);

    //若是已到最後一天則定成最後一天
    if (mCurrentDay > challengeVoList.NumDays) {
      mCurrentDay = challengeVoList.NumDays;
    }

    LoadProgress();
    TryUpdateProgress();
  }

  /// <summary>
  /// True only when at least one whole day has passed since the last day was finished; 23 hours
  /// gives 0 days and returns false. With no stamp, DateTime.MinValue makes it return true.
  /// </summary>
  public static bool CountinueToPlay() {
    var last_challenge_time   = CPlayerPrefs.GetDateTime("last_challenge_time", DateTime.MinValue);
    var now       = DateTime.Now;

    if ((now - last_challenge_time).Days <= 0)
      return false;

    return true;
  }

  public static void OnWin(int day, int level) {
    if (level < 3) {
      //day不變，level+1
      mCurrentLevel = level + 1;

      CPlayerPrefs.SetInt("challenge_current_level", mCurrentLevel);
      CPlayerPrefs.Save();
    }
    else {
      //該換下一天了
      //但若是已到最後一天則定成最後一天
      mCurrentLevel = 1;
      CPlayerPrefs.SetDateTime("last_challenge_time", DateTime.Now);

      // For example, winning level 3 of day 4 out of 10 moves to day 5, level 1. On the last day
      // the day stays the same and only the level resets, so that day is replayed.
      if (day + 1 <= challengeVoList.NumDays) {
        //宣告重置
        mCurrentLevel = 1;
        mCurrentDay   = day + 1;

        CPlayerPrefs.SetInt("challenge_current_level", mCurrentLevel);
        CPlayerPrefs.SetInt("challenge_current_day", mCurrentDay);
        CPlayerPrefs.Save();
      }
      else {
        //已到最後一天
        CPlayerPrefs.SetInt("challenge_current_level", mCurrentLevel);
        CPlayerPrefs.Save();
      }
    }

    // After every win, progress is regenerated for the new position and written to disk.
    LevelProgressInfo = ChallengeLevelProgressInfo.GenerateInfo(mCurrentDay, mCurrentLevel);
    SaveProgress();
  }

  /// <summary>
  /// Returns null when either the day or a level with that Id in that day is missing.
  /// </summary>
  public static LevelVO GetLevelInfoByOrder(int day, int level) {
    var day_list = challengeVoList.Days.Find(x => (x.day == day));
    if (day_list != null) {
      var levelVo = day_list.Levels.Find(x => x.Id == level);
      if (levelVo != null) {
        return levelVo;
      }
    }

    return null;
  }

  /// <summary>
  /// While the v3 flag is unset, the first call only sets the flag and loads nothing.
  /// LevelProgressInfo then stays null, so TryUpdateProgress generates it.
  /// </summary>
  public static void LoadProgress() {
    if (CPlayerPrefs.GetBool("is_clear_challenge_progress_v3", true)) {
      CPlayerPrefs.SetBool("is_clear_challenge_progress_v3", false);
      return;
    }

    LevelProgressInfo = CacheUtil.Load<ChallengeLevelProgressInfo>("cglvlpgr.dat");
  }

  public static void SaveProgress() => CacheUtil.Save(LevelProgressInfo, "cglvlpgr.dat");

  private static void TryUpdateProgress() {
    if (LevelProgressInfo == null) {
      LevelProgressInfo = ChallengeLevelProgressInfo.GenerateInfo(mCurrentDay, mCurrentLevel);
      SaveProgress();
    }
  }

  /// <summary>
  /// The guide shows only at day 1, level 1.
  /// </summary>
  public static bool ShouldShowGuide() => CurrentDay == 1 && CurrentLevel == 1;

    /// <summary>
    /// 提交答案後，滿足幾個字母以上能判斷答對或答錯
    /// </summary>
    public static int GetMinSubmitNum() => 3;
}
