/*
 * Points the player at the bomb button on level 4, guarded by a saved flag so it starts once.
 * TryTriggerSelf sets the flag and advances to step 1. At that step, after 0.5 seconds, the button
 * is lifted above the mask with a tip, and clicking the bomb then advances past it. On other
 * levels, or once the flag is set, it only replays the current step's action.
 */
#region

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class BombGuide : GuideObject
{
    [SerializeField] private Button bombButton;

    public override string GroupKey
    {
        get { return "bomb"; }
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
        if (GameData.CurrentLevel == 4 && !CPlayerPrefs.GetBool("is_bomb_guide_show", false))
        {
            // Set before advancing so the guide doesn't start again on a later visit to level 4.
            CPlayerPrefs.SetBool("is_bomb_guide_show", true);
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
                // The 0.5 second delay runs through Timer tied to this object before the button is
                // highlighted.
                Timer.Schedule(0.5f, delegate
                {
                    SetElements(bombButton.gameObject);
                    Show(bombButton.transform.position,
                        "Bomb can help you to remove the unuseful letters.", 2.5f);
                }, this);
                break;
            default:
                break;
        }
    }
}
