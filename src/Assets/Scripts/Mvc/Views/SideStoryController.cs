/*
 * Runs the side story scene. On initialize it subscribes to the Win event, sets up the game view
 * and enters the level stored in GameData.SideStoryCurrentLevel. Entering a level sets the
 * background, the character and the dropped tool, then either plays an entry drama (levels 1 and
 * 4) or starts gameplay directly. A win plays the level's end drama through PlayDramas, which
 * chains follow-up steps through DramaCallback. Any step flagged TriggerComplete calls
 * OnDramaCompleted, where isShowEnterAnim decides between starting gameplay and leaving through a
 * blind transition.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using System;

/// <summary>
/// Side story 场景逻辑控制
/// </summary>
public class SideStoryController : SceneBaseController<SceneContext>
{
    // ----------------------- 面板ui资源 --------------------------
    [SerializeField]
    RectTransform viewTransform = null;

    [SerializeField]
    protected SideStoryGameView gameView = null;

    [SerializeField]
    private Image dropObject = null;

    [SerializeField]
    private Image normalBg = null;

    [SerializeField]
    private Image PriMan = null;

    [SerializeField]
    private Image OfficeMan = null;

    [SerializeField]
    private Sprite prision = null;

    [SerializeField]
    private Sprite office = null;

    [SerializeField]
    private Sprite hammer = null;

    [SerializeField]
    private Sprite uniform = null;

    // -----------------------------------------------------------------
    // 当前关卡index（1~6）
    private int currentLevelOrder = 0;

    // 当前关卡的结束剧情
    private DramaVO currentEndDrama = null;

    private bool isShowEnterAnim = false;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);
        // The listener is registered by the method name "OnWin", and Dispose removes the same
        // name, so a rename of the handler must update both strings.
        Reg.EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this, false);
        gameView.Initialize(true, sceneContext.MessageTracking);
        // EnterLevel runs after gameView.Initialize because both of its paths end in
        // gameView.EnterLevel.
        EnterLevel();
    }

    public override void Dispose()
    {
        gameView.Dispose();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this, false);
        base.Dispose();
    }

    /// <summary>
    /// 进入新的关卡，播放进入关卡所需动画
    /// </summary>
    private void EnterLevel()
    {
        // The level is read from GameData on every entry, so the EnterLevel call after a completed
        // drama plays whatever level GameData then holds.
        currentLevelOrder = GameData.SideStoryCurrentLevel;
        SetSceneBg();
        dropObject.gameObject.SetActive(false);
        SetDropObject();

        // 若是第一关或第四关，得播放一段关卡进入动画
        if (currentLevelOrder == 1 || currentLevelOrder == 4)
        {
            // Marks that the next OnDramaCompleted ends the entry drama and should start gameplay
            // rather than leave the level.
            isShowEnterAnim = true;
            DramaVO drama = DramaManager.GetDramaBySidestoryLevel(currentLevelOrder, true);
            PlayDramas(drama.Steps);
        }
        else
        {
            // 不需要播放进入关卡动画，直接初始化
            InitGameView();
        }
    }

    /// <summary>
    /// 初始化关卡玩法场景
    /// </summary>
    private void InitGameView()
    {
        gameView.EnterLevel(currentLevelOrder);
        // The end drama is only fetched here, so OnWin depends on InitGameView having run for the
        // current level; true fetches the entry drama and false the end drama.
        currentEndDrama = DramaManager.GetDramaBySidestoryLevel(currentLevelOrder, false);

        // Clearing the flag makes completions from the end drama take the transition branch of
        // OnDramaCompleted.
        isShowEnterAnim = false;
    }

    /// <summary>
    /// 设置背景
    /// </summary>
    private void SetSceneBg()
    {
        // Levels 1 to 3 use the prison background with PriMan shown; higher levels use the office
        // with OfficeMan, e.g. level 4 gives office.
        if (currentLevelOrder <= 3)// 监狱背景
        {
            normalBg.sprite = prision;
            PriMan.gameObject.SetActive(true);
            OfficeMan.gameObject.SetActive(false);
        }
        else// 办公室背景
        {
            normalBg.sprite = office;
            PriMan.gameObject.SetActive(false);
            OfficeMan.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置掉落的工具
    /// </summary>
    private void SetDropObject()
    {
        if (currentLevelOrder == 3 || currentLevelOrder == 6)
        {
            dropObject.sprite = currentLevelOrder == 3 ? hammer : uniform;
            // SetNativeSize sizes the image to the sprite's pixel size before any scaling.
            dropObject.SetNativeSize();
            if (currentLevelOrder == 3)
            {
                // A zero-duration DOScale sets the scale to 0.4 at once, and only the hammer gets
                // it.
                dropObject.rectTransform.DOScale(0.4f, 0f);
            }
        }
        else
        {
            dropObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 关卡通关回调
    /// </summary>
    /// <param name="evt">AppEvent<bool> evt.value 当前关卡是否可以跳转，不能跳则要重玩</param>
    private void OnWin(AppEvent<bool> evt)
    {
        // evt.value is not read, so the end drama plays on every win.
        PlayDramas(currentEndDrama.Steps);
    }

    /// <summary>
    /// 播放关卡动画
    /// </summary>    
    private void PlayDramas(params DramaStepVO[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            DramaStepVO vo = values[i];
            // Steps are looked up by path under viewTransform; a step whose target is missing is
            // skipped, including its TriggerComplete.
            Transform target = viewTransform.Find(vo.Target);
            if (null != target)
            {
                if (vo.Animated)
                {
                    Animator animator = target.GetComponent<Animator>();
                    // If no controller asset is found, the animator keeps its current controller.
                    var controoler = Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(vo));
                    if (null != controoler)
                    {
                        animator.runtimeAnimatorController = controoler;
                    }

                    DramaCallback callback = animator.GetComponent<DramaCallback>();
                    if (null != callback)
                    {
                        // Because count starts at -1, completion needs loops + 1 callbacks: with
                        // loops 1, the first call makes count 0, and the second makes count 1,
                        // which matches and finishes the step.
                        int count = -1;
                        callback.OnDramaStepCompleted = (loops) =>
                        {
                            count++;
                            if (count == loops)
                            {
                                // Clearing the delegate stops later animation events from
                                // re-running the chain.
                                callback.OnDramaStepCompleted = null;
                                callback = null;

                                // Only DramaStepSetVO steps carry NextDramas, which are played
                                // recursively.
                                DramaStepSetVO v = vo as DramaStepSetVO;
                                if (null != v)
                                {
                                    PlayDramas(v.NextDramas);
                                }
                                if (vo.TriggerComplete) OnDramaCompleted(vo);
                            }
                        };
                    }
                    target.gameObject.SetActive(true);
                    try
                    {
                        // Layer -1 with normalized time 0 restarts the named state from its start.
                        // A failure is only logged, so the remaining steps still run.
                        animator.Play(vo.Value, -1, 0f);
                    }
                    catch (Exception)
                    {
                        Debug.Log("=====》" + vo.Value);
                    }
                }
                else
                {
                    // Non-animated steps hold "true" or "false" text in Value to set visibility.
                    target.gameObject.SetActive(bool.Parse(vo.Value));
                    if (vo.TriggerComplete) OnDramaCompleted(vo);
                }
            }
        }
    }

    private void OnDramaCompleted(DramaStepVO dramaStepVo)
    {
        // A true flag means the entry drama just finished, so gameplay starts.
        if (isShowEnterAnim)
        {
            InitGameView();
        }
        else
        {
            // An empty SkipTo re-enters a level after the transition. Any other value stacks the
            // corridor dialog instead.
            if (string.IsNullOrEmpty(dramaStepVo.SkipTo))
            {
                SceneNavigator.ShowTransation(delegate
                {
                    EnterLevel();
                }, TransitionType.Blind);
            }
            else
            {
                // 需要跳转时，显示结束漫画
                SceneNavigator.ShowTransation(delegate
                {
                    DialogManager.ShowDialog(DialogType.SideStoryCorridorAnimDialog, null, DialogShowOption.STACK);
                }, TransitionType.Blind);
            }
        }
    }

    /// <summary>
    /// 返回主页
    /// </summary>
    protected override void GoBack()
    {
        SceneNavigator.GoHome();
        UserBehaviorUtil.TrackUserBehavior("game", "back_key", true);
    }

}
