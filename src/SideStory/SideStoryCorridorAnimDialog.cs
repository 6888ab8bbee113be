/*
 * Plays a scripted sequence found by a fixed tag when the dialog opens. Each step finds a child
 * under the view by its Target path. Animated steps swap the controller, activate the child and
 * play the state named by Value, then use a DramaCallback to detect when to move on. Other steps
 * set the child active from Value. A step flagged TriggerComplete ends the scene behind a blind
 * transition and stacks the end dialog.
 */
using UnityEngine;

public class SideStoryCorridorAnimDialog : DialogBase<DramaContext>
{
    public SideStoryCorridorAnimDialog()
    {
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
    }

    public override DialogType DialogType
    {
        get
        {
            return DialogType.SideStoryCorridorAnimDialog;
        }
    }

    protected override void DoOpenAction()
    {
        DramaVO dramaVo = DramaManager.GetDramaVoByTag("S00007");
        PlayDramas(dramaVo.Steps);
    }

    protected override void DoCloseAction()
    {
        DidClose();
    }

    public void PlayDramas(params DramaStepVO[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            DramaStepVO stepVo = values[i];
            // A step whose Target is not found is skipped entirely, including its completion
            // trigger and any chained steps.
            Transform tf = viewRectTransform.Find(stepVo.Target);
            if (null != tf)
            {
                if (stepVo.Animated)
                {
                    Animator animator = tf.GetComponent<Animator>();
                    RuntimeAnimatorController asset = Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(stepVo));
                    // When the controller asset fails to load, the animator keeps the controller
                    // it already had.
                    if (null != asset)
                    {
                        animator.runtimeAnimatorController = asset;
                    }
                    DramaCallback callback = animator.GetComponent<DramaCallback>();
                    if (null != callback)
                    {
                        // Starting at -1 means the callback fires on the call where the number of
                        // earlier calls equals loops. For example, if each call passes 2, count
                        // goes 0, 1, 2 and the third call fires.
                        int count = -1;
                        callback.OnDramaStepCompleted = delegate (int loops)
                        {
                            if (++count == loops)
                            {
                                // Clearing the delegate makes later calls do nothing, so chaining
                                // and completion happen only once per step.
                                callback.OnDramaStepCompleted = null;
                                callback = null;

                                // Only animated set steps start their NextDramas; a non-animated
                                // step never starts chained steps, even when it is a
                                // DramaStepSetVO.
                                if (stepVo is DramaStepSetVO dramaStepSetVo)
                                {
                                    PlayDramas(dramaStepSetVo.NextDramas);
                                }

                                if (stepVo.TriggerComplete)
                                {
                                    OnDramaCompleted(stepVo);
                                }
                            }
                        };
                    }
                    tf.gameObject.SetActive(true);
                    animator.Play(stepVo.Value);
                }
                else
                {
                    // bool.Parse accepts only "true" or "false", ignoring case, and throws
                    // FormatException on any other text.
                    tf.gameObject.SetActive(bool.Parse(stepVo.Value));

                    if (stepVo.TriggerComplete)
                    {
                        OnDramaCompleted(stepVo);
                    }
                }
            }
        }
    }

    private void OnDramaCompleted(DramaStepVO dramaStepVo)
    {
        // The dialog closes and the end dialog opens inside the transition callback, so the switch
        // happens while the transition is covering the screen.
        SceneNavigator.ShowTransation(() =>
        {
            Close();
            DialogManager.ShowDialog(DialogType.SideStoryEndDialog, null, DialogShowOption.STACK);
        }, TransitionType.Blind);
    }
}
