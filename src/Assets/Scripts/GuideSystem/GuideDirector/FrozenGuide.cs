/*
 * Points at a frozen letter the first time the player reaches the level chosen for the frozen
 * guide. The level is 8 in frozen-optimization mode. Otherwise it is 0, which skips the guide by
 * moving its record to step 2 and setting the shown flag. At step 1 it waits 0.5 seconds and finds
 * the first letter box whose letter is in the level's frozen list. It then shows a tip that
 * doesn't need a click, or advances at once if no box is frozen. A bomb click at step 1 also
 * advances.
 */
#region

using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class FrozenGuide : GuideObject
{
    [SerializeField] private OperatingZone _operatingZone;

    public override string GroupKey
    {
        get { return "frozen"; }
    }

    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
    }

    protected override void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
        base.OnDestroy();
    }

    public override bool TryTriggerSelf()
    {
        // Once the shown flag is set, the guide neither triggers nor replays any step.
        if (CPlayerPrefs.GetBool("is_frozen_guide_show", false))
        {
            return false;
        }

        var nextGameLevel = 0;
        var isFrozenOptimizationMode = UserStrategy.IsFrozenOptimizationMode();
        if (isFrozenOptimizationMode)
        {
            nextGameLevel = 8;
        }
        else
        {
            nextGameLevel = 0;
        }

        if (nextGameLevel == 0)
        {
            // Only the in-memory record moves to step 2 here; unlike MoveNext, nothing is saved
            // through GuideManager.
            guideRecord.StepId = 2;
            CPlayerPrefs.SetBool("is_frozen_guide_show", true);
            CPlayerPrefs.Save();
            return false;
        }

        // The flag is saved before advancing, so reaching level 8 again won't repeat the guide.
        if (nextGameLevel == GameData.CurrentLevel)
        {
            CPlayerPrefs.SetBool("is_frozen_guide_show", true);
            CPlayerPrefs.Save();
            MoveNext();
            return true;
        }

        DoAction();
        return false;
    }

    private void OnBombClicked(AppEvent evt)
    {
        if (guideRecord.StepId == 1)
        {
            MoveNext();
        }
    }

    protected override void DoAction()
    {
        base.DoAction();
        switch (guideRecord.StepId)
        {
            case 0:
                break;
            case 1:
                Timer.Schedule(0.5f, delegate
                {
                    LetterBox letterbox = null;
                    var levelvo = GameData.GetLevelInfoByOrder(GameData.CurrentLevel);
                    foreach (var letter in _operatingZone.letterBoxes)
                    {
                        // Frozen letters are compared as one-character strings.
                        if (levelvo.FrozenLetters.Contains(letter.LetterInfo.Letter.ToString()))
                        {
                            letterbox = letter;
                            break;
                        }
                    }

                    if (letterbox != null)
                    {
                        // Passing false lets the tip be dismissed without clicking the masked
                        // spot.
                        Show(letterbox.transform.position, "Unfreeze this letter by finding an extra word.", false,
                            2f);
                    }
                    else
                    {
                        MoveNext();
                    }
                }, this);
                break;
            default:
                break;
        }
    }
}
