/*
 * Introduces daily challenge mode on day 1 level 1. The first trigger advances from step 0 to a
 * captain dialog, and finishing that dialog moves to step 2, which dispatches TriggerChallengeHand
 * with the string "1".
 */
#region

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ChallengeNumberGuide : GuideObject
{
    [SerializeField] private Text tips;

    public override string GroupKey
    {
        get { return "challenge_letters_number"; }
    }

    public override bool TryTriggerSelf()
    {
        // On other days or levels, or at a step past 0, it only replays the current step's action
        // and reports that nothing started.
        if (guideRecord.StepId == 0 && ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
        {
            MoveNext();
            return true;
        }

        DoAction();
        return false;
    }

    protected override void DoAction()
    {
        base.DoAction();
        switch (guideRecord.StepId)
        {
            case 1:
                CaptainSayingItem[] items =
                {
                    new CaptainSayingItem("Welcome to daily challenge mode.", true),
                    new CaptainSayingItem("You can input 3+ letters in this mode. Let's try it", false)
                };
                var contextTmp1 = new CaptainSayingDialogContext(items,
                    delegate { MoveNext(); });
                DialogManager.ShowDialog(DialogType.CaptainSayingDialog, contextTmp1, DialogShowOption.STACK);
                break;
            case 2:
                Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerChallengeHand, "1");
                break;
            default:
                break;
        }
    }
}
