/*
 * Counts per-level player actions (wrong, illegal, hint and bomb uses) for each Story and sends
 * them with a snapshot of game state to the platform API. Counters belong to one level at a time:
 * recording for a different level zeroes them first, and each getter returns 0 for any level but
 * the stored one. The Instance getter builds UserInfos on first access with entries for challenge,
 * stickman and uniform. The methods index UserInfos directly, so Instance must be touched first,
 * and any other Story value has no entry. Calls without a story use stickman.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserBehaviour
{
    private static UserBehaviour instance = null;
    /// <summary>
    /// Public and static; stays null until Instance is first read.
    /// </summary>
    public static Dictionary<Story, UserInfo> UserInfos;

    public static UserBehaviour Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserBehaviour();
                UserInfos = new Dictionary<Story, UserInfo>();
                UserInfos.Add(Story.challenge, new UserInfo());
                UserInfos.Add(Story.stickman, new UserInfo());
                UserInfos.Add(Story.uniform, new UserInfo());
            }
            return instance;
        }
    }
    /// <summary>
    /// Leaves currentLevel unchanged; the Record methods set it right after.
    /// </summary>
    public void Reset(Story story = Story.stickman)
    {
        UserInfos[story].wrongCount = 0;
        UserInfos[story].illegalCount = 0;
        UserInfos[story].useHintCount = 0;
        UserInfos[story].useBombCount = 0;
    }

    public void RecordIllegalLevel(int level, Story story = Story.stickman)
    {
        // Example: two hints recorded on level 3, then a wrong answer on level 4. The hint count
        // drops to 0, wrongCount becomes 1 and GetUseHintCount(3) now returns 0.
        if (level != UserInfos[story].currentLevel)
        {
            Reset(story);
        }
        UserInfos[story].currentLevel = level;
        UserInfos[story].illegalCount += 1;

    }
    public void RecordWrongLevel(int level, Story story = Story.stickman)
    {
        if (level != UserInfos[story].currentLevel)
        {
            Reset(story);
        }
        UserInfos[story].currentLevel = level;
        UserInfos[story].wrongCount += 1;
    }

    public void RecordUseHint(int level, Story story = Story.stickman)
    {
        if (level != UserInfos[story].currentLevel)
        {
            Reset(story);
        }

        UserInfos[story].currentLevel = level;
        UserInfos[story].useHintCount += 1;
    }

    public void RecordUseBomb(int level, Story story = Story.stickman)
    {
        if (level != UserInfos[story].currentLevel)
        {
            Reset(story);
        }

        UserInfos[story].currentLevel = level;
        UserInfos[story].useBombCount += 1;
    }


    public int GetUseHintCount(int level, Story story = Story.stickman)
    {
        // currentLevel starts at 0, so a query for level 0 before any record reads the zeroed
        // counters.
        if (UserInfos[story].currentLevel != level)
        {
            return 0;
        }

        return UserInfos[story].useHintCount;
    }

    public int GetUseBombCount(int level, Story story = Story.stickman)
    {
        if (UserInfos[story].currentLevel != level)
        {
            return 0;
        }

        return UserInfos[story].useBombCount;
    }

    public int GetIllegalCount(int level, Story story = Story.stickman)
    {
        if (UserInfos[story].currentLevel != level)
        {
            return 0;
        }

        return UserInfos[story].illegalCount;
    }

    public int GetWrongCount(int level, Story story = Story.stickman)
    {
        if (UserInfos[story].currentLevel != level)
        {
            return 0;
        }

        return UserInfos[story].wrongCount;
    }

    public void RecordCurrentStatus(Story story = Story.stickman)
    {
        int dimondCount = CurrencyManager.DiamondCount;
        string currentAnswer = string.Empty;
        string currentLetters = string.Empty;
        if (GameData.LevelProgressInfo != null)
        {
            currentAnswer = GameData.LevelProgressInfo.Answer;
            currentLetters = GameData.LevelProgressInfo.Letters;
        }
        ItemVO nextItem = ObjectManager.GetNextUnLockItem();
        ToolVO nextTool = ObjectManager.GetNextUnLockTool();
        int nextUnlockLevelWithItem = nextItem != null ? nextItem.UnlockLevel : 0;
        int nextUnlockLevelWithTool = nextTool != null ? nextTool.UnlockLevel : 0;
        ICollectable nextUnlockObject;
        // Picks the earlier of the next item and next tool; equal unlock levels go to the tool.
        // The 0 fallbacks above are never compared while the matching object is null.
        if (nextItem == null || (nextTool != null && nextUnlockLevelWithItem >= nextUnlockLevelWithTool))
        {
            nextUnlockObject = nextTool;
        }
        else
        {
            nextUnlockObject = nextItem;
        }
        // Answer and letters are empty without LevelProgressInfo, and the unlock level and name
        // fall back to 0 and empty when nothing remains to unlock.
        Reg.PlatformAPI.RecordCurrentStatus(UserInfos[story].wrongCount, UserInfos[story].illegalCount, UserInfos[story].useHintCount, dimondCount, GameData.CurrentLevel, currentAnswer, currentLetters, nextUnlockObject != null ? nextUnlockObject.GetUnlockLevel() : 0, nextUnlockObject != null ? nextUnlockObject.GetName() : string.Empty, UserInfos[story].useBombCount);
    }
}
/// <summary>
/// Plain counters with no reset of their own; all start at 0.
/// </summary>
public class UserInfo
{
    public int currentLevel;
    public int wrongCount;
    public int illegalCount;
    public int useHintCount;
    public int useBombCount;
}
