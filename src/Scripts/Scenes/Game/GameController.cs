/*
 * Runs the main level scene. It initializes the game view, remembers the level order from
 * EnterLevel events and, on Win, shows exactly one follow-up dialog. The dialog is picked in this
 * order: a drama found by the level's tag, then a lyric dialog on every tenth level after the
 * escape is finished, otherwise the level clear dialog. The escape state is read once at
 * Initialize and drives both the success background and the lyric choice. Listeners added in
 * Initialize are removed in Dispose.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameController : SceneBaseController<SceneContext>
{
    [SerializeField]
    protected GameView gameView;
    [SerializeField]
    protected Image successEscapeBg;

    private int currentLevelOrder;

    private Sequence moveUpTweener;

    private bool isEscapeFinish;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this, false);
        gameView.Initialize(false, sceneContext.MessageTracking);

        // Read only here, so a change to the escape state during this scene is not seen by OnWin.
        isEscapeFinish = GameData.IsEscaped;
        successEscapeBg.gameObject.SetActive(isEscapeFinish);
    }

    public override void Dispose()
    {
        gameView.Dispose();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this, false);
        base.Dispose();
    }

    private void OnEnterLevel(AppEvent<int> evt)
    {
        currentLevelOrder = evt.Data;
    }

    private void OnWin(AppEvent<bool> evt)
    {
        MessageTracking tracking = new MessageTracking { Name = "game", Parent = sceneContext.MessageTracking };
        LevelVO vo = GameData.GetLevelInfoByOrder(currentLevelOrder);
        // If the level has a drama tag but no drama matches it, the code falls through to the
        // checks below.
        if (!string.IsNullOrEmpty(vo.ProgressDramaTag))
        {
            var dramaInfo = DramaManager.GetDramaVoByTag(vo.ProgressDramaTag);
            if (dramaInfo != null)
            {
                DramaContext dcontext = new DramaContext(currentLevelOrder, dramaInfo, gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), false, tracking);
                DramaManager.ShowDramaAnimDialog(dcontext);
                return;
            }
        }

        // With the escape finished, level 20 gets the lyric dialog and level 25 the level clear
        // dialog. A level order of 0 (no EnterLevel received) also passes the modulo test.
        if (isEscapeFinish && currentLevelOrder % 10 == 0)
        {
            LyricDialogContext lyricContext = new LyricDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), tracking);
            DialogManager.ShowDialog(DialogType.LyricDialog, lyricContext, DialogShowOption.STACK);
            return;
        }

        {
            DialogContext context = new LevelClearDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), tracking);
            DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
            return;
        }
    }

    protected override void GoBack()
    {
        // Unlike home, back leaves straight for the home scene without confirmation and logs the
        // back key.
        SceneNavigator.GoHome(false, TransitionType.None);
        UserBehaviorUtil.TrackUserBehavior(ModuleUbhType.game, ActionUbhType.back_key, true);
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
