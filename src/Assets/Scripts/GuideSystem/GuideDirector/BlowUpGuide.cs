/*
 * Runs the blow-up tutorial. At step 0 it waits for a TriggerBlowUp event, marks the clues-area
 * guide done, blocks input for 0.8 seconds and then advances. Step 1 shows a captain dialog whose
 * callback advances again. In the new play mode the title leaves out the blow-up wording.
 */
#region

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class BlowUpGuide : GuideObject
{
    public override string GroupKey
    {
        get { return "blow_up"; }
    }

    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.TriggerBlowUp, "OnTriggerBlowUp", this, false);
    }

    protected override void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.TriggerBlowUp, "OnTriggerBlowUp", this, false);
        base.OnDestroy();
    }

    private void OnTriggerBlowUp(AppEvent evt)
    {
        // Only step 0 reacts, so later TriggerBlowUp events don't move the guide.
        if (guideRecord.StepId == 0)
        {
            UserStrategy.DoneCluesAreaGuide();
            BlockLayer.Instance.Show();
            // Input stays blocked until the delayed MoveNext, so taps can't reach the board before
            // the guide advances.
            Timer.Schedule(0.8f, delegate
            {
                BlockLayer.Instance.Hide();
                MoveNext();
            }, this);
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
                var title = "Great! You find unuseful letter, blow-up!";
                if (UserStrategy.isNewPlayMode())
                {
                    title = "Great! You find unuseful letter.";
                }

                var context = new CaptainSayingDialogContext(title,
                    delegate { MoveNext(); },
                    false);
                DialogManager.ShowDialog(DialogType.CaptainSayingDialog, context, DialogShowOption.STACK);
                break;
            default:
                break;
        }
    }
}
