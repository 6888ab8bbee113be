/*
 * Serializable challenge progress that pairs a day and level with their board state, built through
 * LevelProgressInfo.GenerateChallengeInfo.
 */
using System;


[Serializable]
public class ChallengeLevelProgressInfo {
  public ChallengeLevelProgressInfo(int day, int levelOrder, LevelProgressInfo levelProgressInfo){
    this.Day = day;
    this.LevelOrder = levelOrder;
    this.LevelProgressInfo = levelProgressInfo;
  }

    public int Day;
    public int LevelOrder;
    public LevelProgressInfo LevelProgressInfo;
    public static ChallengeLevelProgressInfo GenerateInfo(int day, int levelOrder)
    {
        // global:: names the LevelProgressInfo type rather than this class's field of the same
        // name.
        LevelProgressInfo info= global::LevelProgressInfo.GenerateChallengeInfo(day, levelOrder);
        return new ChallengeLevelProgressInfo(day, levelOrder, info);
    }
}
