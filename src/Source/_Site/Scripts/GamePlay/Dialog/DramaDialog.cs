/*
 * Plays scripted scene animations at the end of a level, then hands off to the level-clear flow.
 * DramaContext carries the level order, the drama to play, pass-through ad objects and whether to
 * skip the progress bar. PlayDramas activates children or starts their animations step by step and
 * chains follow-up steps through per-object callbacks. A TriggerComplete step leads to
 * OnDramaCompleted, which either plays the progress bar and then opens level clear, or opens
 * another drama dialog and closes this one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DramaContext : DialogContext
{
    public DramaContext(int currentLevelOrder, DramaVO dramaVo, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg, bool ignoreProgress = false, MessageTracking messageTracking = null) : base(
        messageTracking)
    {
        CurrentLevelOrder = currentLevelOrder;
        CurrentDrama = dramaVo;
        IgnoreProgress = ignoreProgress;
        FloatVideoAd = floatVideoAd;
        InHouseAdLargeImg = inHouseAdLargeImg;
    }

    public DramaContext(int currentLevelOrder, DramaVO dramaVo, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg, bool ignoreProgress = false, string from = null) : base(
        from)
    {
        CurrentLevelOrder = currentLevelOrder;
        CurrentDrama = dramaVo;
        IgnoreProgress = ignoreProgress;
        FloatVideoAd = floatVideoAd;
        InHouseAdLargeImg = inHouseAdLargeImg;
    }

    public int CurrentLevelOrder { get; protected set; }
    public DramaVO CurrentDrama { get; protected set; }
    public bool IgnoreProgress { get; protected set; }
    public FloatVideoAd FloatVideoAd { get; set; }
    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }
}

public abstract class DramaDialog : DialogBase<DramaContext>
{
    [SerializeField]
    protected GameProgress gameProgress;

    [SerializeField]
    protected Button quickButton;

    /// <summary>
    /// Only the tool whose id matches the level's tool is shown.
    /// </summary>
    [SerializeField]
    private Tool[] escapeTools;

    [SerializeField]
    private Item[] escapeItems;

    protected int currentLevelOrder;

    protected bool ignoreProgress;

    private Sequence progressTweener;

    /// <summary>
    /// isPlaying keeps the open action from replaying the drama. isSkipping stops late completions
    /// from opening dialogs.
    /// </summary>
    private bool isPlaying;
    private bool isSkipping;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        currentLevelOrder = dialogContext.CurrentLevelOrder;
        ignoreProgress = dialogContext.IgnoreProgress;

        // A reset drama first replays the scene's default steps to restore the starting state;
        // DoOpenAction then plays the current drama.
        if (dialogContext.CurrentDrama.ShouldReset)
        {
            DramaVO defaultDrama = DramaManager.GetDefaultDramaVo(dialogContext.CurrentDrama.Scene);
            PlayDramas(defaultDrama.Steps);
        }

        int toolId = ObjectManager.GetToolId(currentLevelOrder);
        if (!CollectionHelper.IsNullOrEmpty(escapeTools))
        {
            foreach (Tool tool in escapeTools)
            {
                tool.gameObject.SetActive(toolId == tool.Id);
            }
        }

        if (!CollectionHelper.IsNullOrEmpty(escapeItems))
        {
            foreach (Item item in escapeItems)
            {
                item.gameObject.SetActive(ObjectManager.CurrentItems.Exists(x => x.Id == item.Id));
            }
        }

        gameProgress.gameObject.SetActive(false);
        // With progress shown, the quick button skips straight to level clear; with progress
        // ignored, the button gets no listener.
        if (!ignoreProgress)
        {
            ToolVO toolVo = ObjectManager.GetToolVoById(toolId);
            gameProgress.SetData(toolVo, currentLevelOrder);
            quickButton.onClick.AddListener(OnSkipClicked);
        }
    }

    protected override void WillClose()
    {
        progressTweener.Kill();
        progressTweener = null;
        quickButton.onClick.RemoveAllListeners();
        // Set on close so an animation callback that still arrives does not open more dialogs.
        isSkipping = true;
        base.WillClose();
    }

    protected override void DoOpenAction()
    {
        if (isPlaying)
        {
            return;
        }
        isPlaying = true;
        PlayDramas(dialogContext.CurrentDrama.Steps);
    }

    protected override void DoCloseAction()
    {
        DidClose();
    }

    public void PlayDramas(params DramaStepVO[] values)
    {
        for (var i = 0; i < values.Length; i++)
        {
            DramaStepVO dramaStepVo = values[i];
            // Target is a child path under the view; steps with no matching child are skipped.
            var targetTransform = viewRectTransform.Find(dramaStepVo.Target);
            if (null != targetTransform)
            {
                if (dramaStepVo.Animated)
                {
                    var animator = targetTransform.GetComponent<Animator>();
                    // The controller is replaced only when the resource loads; otherwise the
                    // animator keeps its current one.
                    var controller = Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(dramaStepVo));
                    if (null != controller)
                    {
                        animator.runtimeAnimatorController = controller;
                    }
                    DramaCallback callback = animator.GetComponent<DramaCallback>();
                    if (null != callback)
                    {
                        // count starts at -1 and rises on each callback, so the step finishes when
                        // count equals loops. With loops 2, the third call completes it. The
                        // handler then clears itself so it fires only once.
                        int count = -1;
                        callback.OnDramaStepCompleted = loops =>
                        {
                            count++;
                            if (count != loops) return;

                            callback.OnDramaStepCompleted = null;
                            callback = null;
                            var setVo = dramaStepVo as DramaStepSetVO;
                            if (setVo != null)
                            {
                                // A step set chains its next steps once its own animation is done.
                                PlayDramas(setVo.NextDramas);
                            }
                            if (dramaStepVo.TriggerComplete)
                            {
                                OnDramaCompleted(dramaStepVo);
                            }
                        };
                    }
                    targetTransform.gameObject.SetActive(true);
                    animator.Play(dramaStepVo.Value);
                }
                else
                {
                    // Value holds "true" or "false" in any case; bool.Parse throws FormatException
                    // for anything else.
                    targetTransform.gameObject.SetActive(bool.Parse(dramaStepVo.Value));
                    if (dramaStepVo.TriggerComplete)
                    {
                        OnDramaCompleted(dramaStepVo);
                    }
                }
            }
        }
    }

    private void OnDramaCompleted(DramaStepVO dramaStepVo)
    {
        if (isSkipping)
        {
            return;
        }

        // An empty SkipTo ends the drama. It goes to level clear either at once or after the
        // progress bar animation.
        if (string.IsNullOrEmpty(dramaStepVo.SkipTo))
        {
            if (ignoreProgress)
            {
                ShowLevelClearDialog();
            }
            else
            {
                gameProgress.gameObject.SetActive(true);
                CPlayerPrefs.SetInt("last_show_progress_level", currentLevelOrder);
                // The callback given to the appear animation removes the skip listener.
                // ShowLevelClearDialog runs when the tween completes.
                progressTweener = gameProgress.PlayAppearAnim(() => { quickButton.onClick.RemoveAllListeners(); });
                progressTweener.OnComplete(ShowLevelClearDialog);
            }
        }
        else
        {
            // 播放剧情
            var messageTracking = new MessageTracking() {Name = "game", Parent = dialogContext.From};
            // SkipTo "escape" in any letter case builds a bare escape drama and records that the
            // player escaped. Any other value is looked up as a drama tag.
            DramaVO dramaVo = StringUtil.IsEqualToIgnoreCase("escape", dramaStepVo.SkipTo) ? new DramaVO {Scene = "escape"} : DramaManager.GetDramaVoByTag(dramaStepVo.SkipTo);
            if (dramaVo.Scene == "escape") CPlayerPrefs.SetBool("pref_key_escaped", true);
            // The follow-up dialog keeps the same level, ads and progress setting, and this dialog
            // closes through the callback given to it.
            DramaManager.ShowDramaAnimDialog(new DramaContext(currentLevelOrder, dramaVo, dialogContext.FloatVideoAd, dialogContext.InHouseAdLargeImg, ignoreProgress, messageTracking), () =>
            {
                Close();
            });
        }
    }

    private void ShowLevelClearDialog()
    {
        var from = dialogContext.From;
        var context = new LevelClearDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), dialogContext.FloatVideoAd, dialogContext.InHouseAdLargeImg, from);
        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
        Close();
    }

    private void OnSkipClicked()
    {
        progressTweener.Kill();
        progressTweener = null;
        quickButton.onClick.RemoveAllListeners();
        isSkipping = true;
        ShowLevelClearDialog();
    }

    /// <summary>
    /// Neither generic closing nor Escape dismisses this dialog; it closes only through its own
    /// flow.
    /// </summary>
    public override bool Closable()
    {
        return false;
    }

    public override bool ShouldCloseOnEscape()
    {
        return false;
    }
}
