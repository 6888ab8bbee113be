/*
 * Loads the tool and item unlock table from a Resources asset and answers which tools and items
 * unlock at, before or after a level. Init loads the table and computes the unlocked lists and
 * tunnel length from GameData.MaxPassedLevel. It also subscribes to MaxPassedLevelChanged so these
 * are recomputed whenever that level moves, and Dispose removes the subscription. The Find and
 * FindLast lookups return the first or last match in table order, so "nearest" holds only while
 * Tools and Items are listed by ascending UnlockLevel. Every method except GetNextUnLockItem
 * dereferences ObjectListVo without a check, so Init must come first.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectManager
{
    public static ObjectListVO ObjectListVo { get; private set; }

    public static float CurrentTunnelLength { get; private set; }

    public static List<ToolVO> CurrentTools { get; private set; }

    public static List<ItemVO> CurrentItems { get; private set; }

    public static float TotalTunnelLength
    {
        get
        {
            return ObjectListVo.TotalTunnelLength;
        }
    }

    public static void Init()
    {
        ObjectListVo = Resources.Load<ObjectListVO>("Objects/GameObjects");
        UpdateData(GameData.MaxPassedLevel);
        // The handler is given by name as a string, so it must stay in step with the private
        // method below.
        Reg.EventDispatcher.AddEventListener(AppEventType.MaxPassedLevelChanged, "OnMaxPassedLevelChanged", typeof(ObjectManager), true);
    }

    public static void Dispose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.MaxPassedLevelChanged, "OnMaxPassedLevelChanged", typeof(ObjectManager), true);
    }

    private static void OnMaxPassedLevelChanged(AppEvent<int> evt)
    {
        UpdateData(evt.Data);
    }

    /// <summary>
    /// Tunnel length sums, for each pair of consecutive unlocked tools, the levels between their
    /// unlocks times the earlier tool's Speed. It then adds the last tool's Speed times the levels
    /// from its unlock to MaxPassedLevel, and each term doubles while level is at or below
    /// boost_until_day. Example, no boost, tools at level 1 (speed 2) and level 5 (speed 3),
    /// MaxPassedLevel 8: (5-1)*2 + (8-5)*3 = 17.
    /// </summary>
    private static void UpdateData(int level)
    {
        List<ToolVO> tools = GetAllActiveTools();
        // Starting from zero discards anything added through AddTunnelProgress since the last
        // recompute.
        CurrentTunnelLength = 0;
        // The list is replaced only when the unlocked count changes, so callers holding
        // CurrentTools keep the same instance otherwise.
        if (CurrentTools == null || CurrentTools.Count != tools.Count)
        {
            CurrentTools = tools;
        }
        // The level passed in only decides the boost; which tools count and the final span use
        // GameData.MaxPassedLevel. A stored 0 means no boost for any level from 1 up.
        int boostDays = CPlayerPrefs.GetInt("boost_until_day", 0);
        for (int i = 1; i < CurrentTools.Count; i++)
        {
            CurrentTunnelLength += (CurrentTools[i].UnlockLevel -
            CurrentTools[i - 1].UnlockLevel) * CurrentTools[i - 1].Speed * (level <= boostDays ? 2 : 1);
        }
        // With no tool unlocked the length stays 0.
        if (CurrentTools.Count > 0)
        {
            CurrentTunnelLength += (GameData.MaxPassedLevel - CurrentTools[CurrentTools.Count - 1].UnlockLevel) * CurrentTools[CurrentTools.Count - 1].Speed * (level <= boostDays ? 2 : 1);
        }

        List<ItemVO> items = GetAllActiveItems();
        if (CurrentItems == null || CurrentItems.Count != items.Count)
        {
            CurrentItems = items;
        }
    }

    /// <summary>
    /// 获取当前解锁的所有锤子
    /// </summary>
    private static List<ToolVO> GetAllActiveTools()
    {
        int availableLevel = GameData.MaxPassedLevel;
        // FindAll returns a new list in table order.
        return ObjectListVo.Tools.FindAll(x => x.UnlockLevel <= availableLevel);
    }

    /// <summary>
    /// 获取指定Id的工具
    /// </summary>
    public static ToolVO GetToolVoById(int id)
    {
        return ObjectListVo.Tools.Find(x => x.Id == id);
    }

    /// <summary>
    /// 获取下一个将要解锁的锤子
    /// </summary>
    public static ToolVO GetNextUnLockTool()
    {
        // Null once every tool is unlocked.
        return ObjectListVo.Tools.Find(x => x.UnlockLevel > GameData.MaxPassedLevel);
    }

    /// <summary>
    /// 获取当前所有解锁的道具
    /// </summary>
    private static List<ItemVO> GetAllActiveItems()
    {
        int availableLevel = GameData.MaxPassedLevel;
        return ObjectListVo.Items.FindAll(x => x.UnlockLevel <= availableLevel);
    }

    /// <summary>
    /// 获取指定Id的道具
    /// </summary>
    public static ItemVO GetItemVoById(int id)
    {
        return ObjectListVo.Items.Find(x => x.Id == id);
    }

    /// <summary>
    /// 获取下一个即将解锁的道具
    /// </summary>
    public static ItemVO GetNextUnLockItem()
    {
        if (ObjectListVo != null && ObjectListVo.Items != null)
        {
            return ObjectListVo.Items.Find(x => x.UnlockLevel > GameData.MaxPassedLevel);
        }

        return null;
    }

    /// <summary>
    /// 获取当前的Tool Id
    /// </summary>
    public static int GetToolId(int level)
    {
        // Returns 0 when no tool unlocks at or below the level.
        ToolVO toolVo = ObjectListVo.Tools.FindLast(x => x.UnlockLevel <= level);
        return toolVo != null ? toolVo.Id : 0;
    }

    /// <summary>
    /// 获取当前的Item Id
    /// </summary>
    public static int GetItemId(int level)
    {
        ItemVO itemVo = ObjectListVo.Items.FindLast(x => x.UnlockLevel <= level);
        return itemVo != null ? itemVo.Id : 0;
    }

    /// <summary>
    /// 1、获取离传入关卡最近的一个锤子(小于该关卡)
    /// 2、获取离传入关卡最近的一个锤子(大于等于该关卡)
    /// preToolVo: 小于该关卡的最近一个锤子
    /// nextToolVo: 大于等于该关卡的最近一个锤子
    /// </summary>
    public static void GetRangeToolVos(int level, out ToolVO preToolVo, out ToolVO nextToolVo)
    {
        // The split is strict below, and at-or-above: a tool unlocking exactly at level lands in
        // nextToolVo.
        preToolVo = ObjectListVo.Tools.FindLast(x => x.UnlockLevel < level);
        nextToolVo = ObjectListVo.Tools.Find(x => x.UnlockLevel >= level);
    }

    /// <summary>
    /// 1、获取离传入关卡最近的一个道具(小于该关卡)
    /// 2、获取离传入关卡最近的一个道具(大于等于该关卡)
    /// preItemVo: 小于该关卡的最近一个道具
    /// nextItemVo: 大于等于该关卡的最近一个道具
    /// </summary>
    public static void GetRangeItemVos(int level, out ItemVO preItemVo, out ItemVO nextItemVo)
    {
        preItemVo = ObjectListVo.Items.FindLast(x => x.UnlockLevel < level);
        nextItemVo = ObjectListVo.Items.Find(x => x.UnlockLevel >= level);
    }

    /// <summary>
    /// 获取指定关卡的解锁对象
    /// </summary>
    public static void GetRangeObjects(int levelOrder, out ICollectable preCollectableObject, out ICollectable nextCollectableObject)
    {
        //道具
        ItemVO preItemVo;
        ItemVO nextItemVo;
        // For each side, keeps whichever of the item and tool candidates is nearer the level. On
        // the earlier side a tie goes to the item; on the later side a tie goes to the tool.
        // Example at level 10, with earlier item 7, earlier tool 8, later item 12 and later tool
        // 12: the earlier result is the tool at 8, and the later result is the tool at 12. Either
        // output may be null.
        GetRangeItemVos(levelOrder, out preItemVo, out nextItemVo);

        //锤子
        ToolVO preToolVo;
        ToolVO nextToolVo;
        GetRangeToolVos(levelOrder, out preToolVo, out nextToolVo);

        //小于该关卡的最近一个
        if (preItemVo != null)
        {
            preCollectableObject = preItemVo;
        }
        else
        {
            preCollectableObject = null;
        }

        if (preCollectableObject == null || (preToolVo != null && preCollectableObject.GetUnlockLevel() < preToolVo.UnlockLevel))
        {
            preCollectableObject = preToolVo;
        }

        //大于该关卡的最近一个
        if (nextItemVo != null)
        {
            nextCollectableObject = nextItemVo;
        }
        else
        {
            nextCollectableObject = null;
        }

        if (nextCollectableObject == null || (nextToolVo != null && nextCollectableObject.GetUnlockLevel() >= nextToolVo.UnlockLevel))
        {
            nextCollectableObject = nextToolVo;
        }
    }

    /// <summary>
    /// 当前关是否解锁道具或功能
    /// </summary>
    public static bool IsUnlockingObjectAtLevel(int level)
    {
        // Exact-level match only.
        return ObjectListVo.Tools.Exists(x => x.UnlockLevel == level) || ObjectListVo.Items.Exists(x => x.UnlockLevel == level);
    }

    /// <summary>
    /// 当前解锁物体是否带有tag
    /// </summary>
    public static bool IsObjectHaveTag(int level)
    {
        // Tools are checked first, so when a tool and an item share an unlock level only the
        // tool's DramaTag decides.
        if (ObjectListVo.Tools.Exists(x => x.UnlockLevel == level))
        {
            return !string.IsNullOrEmpty(ObjectListVo.Tools.Find(x => x.UnlockLevel == level).DramaTag);
        }
        if (ObjectListVo.Items.Exists(x => x.UnlockLevel == level))
        {
            return !string.IsNullOrEmpty(ObjectListVo.Items.Find(x => x.UnlockLevel == level).DramaTag);
        }

        return false;
    }

    /// <summary>
    /// tip提供增加隧道进度的方法
    /// </summary>
    public static void AddTunnelProgress(int num)
    {
        // Any nonzero amount, negative included, is added directly to the current length.
        if (num == 0)
        {
            return;
        }
        CurrentTunnelLength += num;
    }
}
