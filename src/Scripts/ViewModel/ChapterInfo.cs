/*
 * Turns a ChapterVO into a run of consecutive level orders from startLevel to endLevel, where
 * levels holds the level Id for each position in that run.
 */
using System.Collections.Generic;


public class ChapterInfo {
  public int id;
  string name;

  // 解锁下一章需要的星星数
  public int unlockNextChapterStarNum;

  public List<int> levels;
  public int startLevel;
  public int endLevel;

  public ChapterInfo(ChapterVO chapterVo) {
      this.id = chapterVo.Index;
      this.name = chapterVo.Name;
      this.startLevel = chapterVo.StartLevelOrder;
      // For example, a start of 21 with 10 levels gives an endLevel of 30; GetLastLevel computes
      // the same value from LevelCount.
      this.endLevel = this.startLevel + chapterVo.Levels.Count - 1;
      this.levels = new List<int>();
      foreach (var level in chapterVo.Levels)
      {
          levels.Add(level);
      }
  }

  public string Name {
    get { return "chapter " + name; }
  }

  public int LevelCount {
    get { return levels.Count; }
  }

  public int StartLevelId {
    get { return levels[0]; }
  }

  public int UnlockNextChapterStarNum {
    get { return unlockNextChapterStarNum; }
  }

  /// <summary>章节结束关卡</summary>
  public int GetLastLevel() => startLevel + LevelCount - 1;
}
