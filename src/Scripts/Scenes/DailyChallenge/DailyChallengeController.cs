/*
 * Runs the daily challenge scene. It initializes the challenge game view and remembers the day and
 * level order sent by EnterLevel events. On Win it shows the challenge win dialog for that level
 * order. Dispose removes the listeners added in Initialize, using the same arguments. The back key
 * returns home, except on day 1, level 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyChallengeController : SceneBaseController<SceneContext>
{
    [SerializeField]
    protected GameViewChallenge gameView;

    /// <summary>
    /// Both fields stay 0 until the first EnterLevel event arrives.
    /// </summary>
    private int currentDay;
    private int currentLevelOrder;

    private Sequence moveUpTweener;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this, false);
        gameView.Initialize(false, sceneContext.MessageTracking);
    }

    public override void Dispose()
    {
        gameView.Dispose();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this, false);
        base.Dispose();
    }

    private void OnEnterLevel(AppEvent<int, int> evt)
    {
        // The event's First value is stored as the day and its Second value as the level order.
        currentDay = evt.First;
        currentLevelOrder = evt.Second;
    }

    private void OnWin(AppEvent<bool> evt)
    {
        MessageTracking tracking = new MessageTracking { Name = "game", Parent = sceneContext.MessageTracking };

        {
            // The win dialog is shown every time; if no EnterLevel arrived, the level order passed
            // is 0.
            DialogContext context = new ChallengeWinDialogContext(currentLevelOrder);
            DialogManager.ShowDialog(DialogType.ChallengeWinDialog, context, DialogShowOption.STACK);
            return;
        }
    }

    protected override void GoBack()
    {
        // The back key does nothing on day 1, level 1. Before any EnterLevel both values are 0, so
        // back still works then.
        if (currentDay == 1 && currentLevelOrder == 1)
        {
            return;
        }

        SceneNavigator.GoHome(false, TransitionType.None);
        UserBehaviorUtil.TrackUserBehavior(ModuleUbhType.challenge, ActionUbhType.back_key, true);
    }

    private void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
        }
    }
}
