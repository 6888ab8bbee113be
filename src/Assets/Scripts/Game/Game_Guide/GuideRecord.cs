/*
 * Tracks tutorial-guide progress per guide group and whether every Normal and every Challenge
 * group is finished. Init first sets the two completion flags: false on a first launch, otherwise
 * taken from prefs. It then loads the group definitions from the Resources asset and builds one
 * GuideRecord per group, forcing it to the end step when that group type's flag is already set.
 * Saved records live in prefs as JSON under "guide_" plus the group key. SaveGuideRecord writes
 * one record, recomputes both flags and broadcasts them. A separate dictionary holds the
 * GuideObjects registered by scenes, and TriggerGuide asks them in turn to start. Init must run
 * before GetGroup, GetGuideRecord or any save, because guideListVO stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class GuideManager
{
    private static GuideListVO guideListVO;

    public static bool IsAllGuidesCompleted { get; private set; }

    public static bool IsAllChallengeGuidesCompleted { get; private set; }

    public static void Init()
    {
        if (UserStrategy.IsFirstLaunch())
        {
            IsAllGuidesCompleted = false;
            IsAllChallengeGuidesCompleted = false;
        }
        else
        {
            // An existing install with no stored flag counts as fully completed. The challenge
            // flag is read only when the normal key exists, and GetBool gives false if its own key
            // is missing.
            if (CPlayerPrefs.HasKey("all_guides_completed_v10"))
            {
                IsAllGuidesCompleted = CPlayerPrefs.GetBool("all_guides_completed_v10");
                IsAllChallengeGuidesCompleted = CPlayerPrefs.GetBool("all_challenge_guides_completed");
            }
            else
            {
                IsAllGuidesCompleted = true;
                IsAllChallengeGuidesCompleted = true;
            }
        }

        guideListVO = Resources.Load<GuideListVO>("Guide/Guide");

        foreach (GuideGroupVO groupVO in guideListVO.Groups)
        {
            GuideRecord guideRecord = LoadGuideRecord(groupVO.Key);

            // Type is compared case-insensitively, so "normal" and "NORMAL" both match. A group of
            // any other type keeps its loaded step.
            if (IsAllGuidesCompleted && StringUtil.IsEqualToIgnoreCase(groupVO.Type, "Normal"))
            {
                guideRecord.StepId = groupVO.EndStepId;
            }

            if (IsAllChallengeGuidesCompleted && StringUtil.IsEqualToIgnoreCase(groupVO.Type, "Challenge"))
            {
                guideRecord.StepId = groupVO.EndStepId;
            }

            allGuideRecords[groupVO.Key] = guideRecord;
        }

        // Recomputes and stores both flags but passes false so no events fire during startup.
        CheckAllGuidesCompleted(false);
    }

    private static void CheckAllGuidesCompleted(bool broadcast = true)
    {
        // True when every Normal-type record has reached its group's EndStepId. Records of other
        // types pass automatically, and an empty dictionary yields true. Each record costs two
        // linear GetGroup searches.
        bool isAllGuidesCompleted = allGuideRecords.All(x => x.Value.StepId >= GetGroup(x.Value.GroupKey).EndStepId || !StringUtil.IsEqualToIgnoreCase(GetGroup(x.Value.GroupKey).Type, "Normal"));
        IsAllGuidesCompleted = isAllGuidesCompleted;
        CPlayerPrefs.SetBool("all_guides_completed_v10", IsAllGuidesCompleted);
        bool isAllChallengeGuidesCompleted = allGuideRecords.All(x => x.Value.StepId >= GetGroup(x.Value.GroupKey).EndStepId || !StringUtil.IsEqualToIgnoreCase(GetGroup(x.Value.GroupKey).Type, "Challenge"));
        IsAllChallengeGuidesCompleted = isAllChallengeGuidesCompleted;
        CPlayerPrefs.SetBool("all_challenge_guides_completed", IsAllChallengeGuidesCompleted);
        if(broadcast)
        {
            Reg.EventDispatcher.DispatchEvent<bool>(AppEventType.AllGuidesCompleted, IsAllGuidesCompleted);
            Reg.EventDispatcher.DispatchEvent<bool>( AppEventType.AllChallengeGuidesCompleted, IsAllChallengeGuidesCompleted );
        }
    }

    private static Dictionary<string, GuideObject> guideDict =
        new Dictionary<string, GuideObject>();

    private static Dictionary<string, GuideRecord> allGuideRecords =
        new Dictionary<string, GuideRecord>();

    public static bool IsInGuideBoost = false;

    /// <summary>
    /// A second registration under the same key replaces the first.
    /// </summary>
    public static void Resigter(string groupKey, GuideObject guideObject)
    {
        guideDict[groupKey] = guideObject;
    }

    public static GuideObject Get(string groupKey)
    {
        return guideDict.ContainsKey(groupKey) ? guideDict[groupKey] : null;
    }

    public static void Clear()
    {
        guideDict.Clear();
    }

    /// <summary>
    /// Walks registrations in dictionary order and stops at the first GuideObject whose
    /// TryTriggerSelf returns true. At most one guide fires per call, and null entries are skipped.
    /// </summary>
    public static void TriggerGuide()
    {
        foreach (var p in guideDict)
        {
            if (p.Value != null && p.Value.TryTriggerSelf())
            {
                break;
            }
        }
    }

    public static GuideGroupVO GetGroup(string groupKey)
    {
        // Key match is case-sensitive, unlike the Type checks. Returns null for an unknown key.
        return guideListVO.Groups.Find(x => x.Key == groupKey);
    }

    public static GuideRecord GetGuideRecord(string groupKey)
    {
        return allGuideRecords.ContainsKey(groupKey) ? allGuideRecords[groupKey] : null;
    }

    private static GuideRecord LoadGuideRecord(string groupKey)
    {
        // With no saved key GetString returns null, and a null parse result is handled below by
        // starting at the group's first step.
        var dataStr = CPlayerPrefs.GetString("guide_" + groupKey);
        var record = JsonUtility.FromJson<GuideRecord>(dataStr);
        var groupVO = GetGroup(groupKey);

        if (record == null)
        {
            record = new GuideRecord() { GroupKey = groupKey, StepId = groupVO.Steps[0].Id };
        }
        else
        {
            // A reloaded record resumes at its step's ResetId, clamped to EndStepId. For example,
            // saved step 4 with ResetId 2 becomes 2; ResetId 9 with EndStepId 6 becomes 6.
            GuideStepVO currentStepVO = groupVO.GetStep(record.StepId);
            if (currentStepVO.ResetId > groupVO.EndStepId)
            {
                record.StepId = groupVO.EndStepId;
            }
            else
            {
                record.StepId = currentStepVO.ResetId;
            }
        }

        return record;
    }

    /// <summary>
    /// Every save recomputes the completion flags and broadcasts both events. With autoSave false
    /// the prefs change waits for a later CPlayerPrefs.Save.
    /// </summary>
    public static void SaveGuideRecord(string groupKey, GuideRecord record, bool autoSave = true)
    {
        string jsonStr = JsonUtility.ToJson(record);
        CPlayerPrefs.SetString("guide_" + groupKey, jsonStr);
        CheckAllGuidesCompleted();
        if (autoSave)
        {
            CPlayerPrefs.Save();
        }
    }
}

[System.Serializable]
public class GuideRecord
{
    public string GroupKey;
    public int StepId;
}
