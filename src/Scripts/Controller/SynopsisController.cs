/*
 * Runs the animated scene shown beside the word game. On each EnterLevel event it chooses a drama,
 * which is a scripted set of object activations and animator states. The choice comes from the
 * object unlocked at that level, the escape-animation strategy or the level's own scene tag, and
 * the scene shows the matching tools, items and drop sprite. On Win it plays that drama, sometimes
 * after an upgrade dialog. When a step marked TriggerComplete finishes, it shows level clear,
 * opens another drama dialog or runs the escape-success animation. Once escaped, it only shows the
 * level-clear dialog, or the lyric dialog every tenth level.
 */
using System.Linq;
using DG.Tweening;
using static Reg;
using UnityEngine;
using UnityEngine.UI;

public class SynopsisController : SceneBaseController<SceneContext> {
    [SerializeField]
    private RectTransform viewTransform;
    [SerializeField]
    protected GameView gameView;

    [SerializeField]
    private Image dropObject;
    [SerializeField]
    private Image holeImage;
    [SerializeField]
    private Tool[] escapeTools;
    [SerializeField]
    private Item[] escapeItems;

    [SerializeField]
    private GameObject normalBg;
    [SerializeField]
    private Image escapeSuccessGameBg;

    [SerializeField]
    private Image escapeAnimBg;
    [SerializeField]
    private Image escapeNewspaper;

    /// <summary>
    /// Level order from the last EnterLevel event; OnWin and every dialog context it builds reuse
    /// it.
    /// </summary>
    private int          currentLevelOrder;
    /// <summary>
    /// Both objects are filled by ObjectManager.GetRangeObjects only when the level unlocks an
    /// object that has a tag; otherwise they stay null.
    /// </summary>
    private ICollectable preCollectableObject;
    private ICollectable newUnlockObject;
    /// <summary>
    /// Drama chosen in OnEnterLevel. When it is null, a win goes straight to the level-clear
    /// dialog.
    /// </summary>
    private DramaVO      currentDrama;

    /// <summary>
    /// Read once in Initialize from GameData.IsEscaped, so after the escape animation this
    /// controller keeps its pre-escape behaviour until it is initialized again.
    /// </summary>
    private bool isEscapeFinish;
    private bool isFirst = false;

    /// <summary>
    /// Registers for EnterLevel and Win by method name, then picks the background. Once escaped it
    /// uses the escape-success background; otherwise it uses the normal one plus the hole image,
    /// which is hidden when ObjectList returns no hole sprite.
    /// </summary>
    public override void Initialize(SceneContext context) {
        base.Initialize(context);

        EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this, false);
        gameView.Initialize(true, sceneContext.MessageTracking);

        isEscapeFinish = GameData.IsEscaped;
        if (isEscapeFinish) {
            escapeSuccessGameBg.gameObject.SetActive(true);
            normalBg.gameObject.SetActive(false);
        }
        else {
            escapeSuccessGameBg.gameObject.SetActive(false);
            normalBg.gameObject.SetActive(true);

            var holeSprite = ObjectList.Instance.GetHoleSprite();
            if (holeSprite != null) {
                holeImage.sprite = holeSprite;
                holeImage.gameObject.SetActive(true);
            }
            else {
                holeImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Removes exactly the two listeners that Initialize added, before the base disposal runs.
    /// </summary>
    public override void Dispose() {
        gameView.Dispose();

        EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this, false);

        base.Dispose();
    }

    private void OnEnterLevel(AppEvent<int> evt) {
        currentLevelOrder = evt.Data;
        // Clears the previous level's state so that a level without an unlock does not reuse an
        // old object or drama.
        preCollectableObject = newUnlockObject = null; currentDrama = null;
        if (ObjectManager.IsUnlockingObjectAtLevel(currentLevelOrder) && ObjectManager.IsObjectHaveTag(currentLevelOrder)) {
            ObjectManager.GetRangeObjects(currentLevelOrder, out preCollectableObject, out newUnlockObject);
        }

        // After the escape, the drop object, drama, tools, items and ad preload below are all
        // skipped.
        if (isEscapeFinish) {
            return;
        }

        // Hidden on entry; SetDropObject only swaps its sprite.
        dropObject.gameObject.SetActive(false);
        SetDropObject();

        // Order of choice: an unlocked object's own drama tag comes first. Without one, the
        // escape-animation strategy selects a fixed tag; otherwise the level's SceneDramaTag is
        // used if it is set.
        if (newUnlockObject == null) {
            if (UserStrategy.ShouldShowEscapeAnim()) {
                currentDrama = DramaManager.GetDramaVoByTag("A00111");
            }
            else {
                var levelVo = GameData.GetLevelInfoByOrder(currentLevelOrder);
                if (!string.IsNullOrEmpty(levelVo.SceneDramaTag)) {
                    currentDrama = DramaManager.GetDramaVoByTag(levelVo.SceneDramaTag);
                }
            }
        }
        else {
            currentDrama = DramaManager.GetDramaVoByTag(newUnlockObject.GetDramaTag());
        }

        // A drama marked ShouldReset first plays, right away, the default steps for its scene, so
        // the scene starts from those states before the win plays the chosen drama.
        if (currentDrama != null && currentDrama.ShouldReset) {
            var resetDrama = DramaManager.GetDefaultDramaVo(currentDrama.Scene);
            PlayDramas(resetDrama.Steps);
        }

        // The tool shown is the one ObjectManager gives for the previous level order; for example,
        // entering level 12 asks for level 11's tool id. Every other tool is hidden.
        var toolId = ObjectManager.GetToolId(currentLevelOrder - 1);
        if (!CollectionHelper.IsNullOrEmpty(escapeTools)) {
            foreach (var tool in escapeTools) {
                tool.gameObject.SetActive(toolId == tool.Id);
            }
        }

        // An item is shown only while ObjectManager.CurrentItems holds an entry with the same Id.
        if (!CollectionHelper.IsNullOrEmpty(escapeItems)) {
            foreach (var item in escapeItems) {
                item.gameObject.SetActive(ObjectManager.CurrentItems.Exists(x => x.Id == item.Id));
            }
        }

        // Preloads the upgrade reward ad under the same conditions under which OnWin shows the
        // object upgrade dialog, and only if the ad is not already loaded.
        if (newUnlockObject != null
            && GiftManager.Instance.canUpgradeLevels.Contains(currentLevelOrder)
            && !string.IsNullOrEmpty(newUnlockObject.GetDesc())
            && !AppHintRewardAd.ObjectUpgrade.IsLoaded()) {
            AppHintRewardAd.ObjectUpgrade.LoadAd();
        }
    }

    /// <summary>
    /// Uses the unlocked object's drop sprite at native size; when nothing is unlocked, the
    /// previous sprite stays.
    /// </summary>
    private void SetDropObject() {
        if (newUnlockObject != null) {
            dropObject.sprite = ObjectList.Instance.GetDropObjectSprite(newUnlockObject);
            dropObject.SetNativeSize();
        }
    }

    private void OnWin(AppEvent<bool> evt) {
        if (isEscapeFinish) {
            var messageTackingConfig = new MessageTracking(null, null) {Name = "game", Parent = sceneContext.MessageTracking};
            // Every tenth level (10, 20, 30 and so on) shows the lyric dialog instead of the
            // level-clear dialog.
            if (currentLevelOrder % 10 == 0) {
                var lyricDialogContext = new LyricDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), messageTackingConfig);
                DialogManager.ShowDialog(DialogType.LyricDialog, lyricDialogContext, DialogShowOption.STACK);
            }
            else {
                var levelClearDialogContext = new LevelClearDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), messageTackingConfig);
                DialogManager.ShowDialog(DialogType.LevelClearDialog, levelClearDialogContext, DialogShowOption.STACK);
            }
        }
        else {
            // With no drama, the null branch of OnDramaCompleted shows level clear directly.
            if (currentDrama == null) { OnDramaCompleted(null); return; }
            //为了解决已经有drama动画显示了的情况下，还要强制显示升级dialog的问题
            if (GiftManager.Instance.canUpgradeLevels.Contains(currentLevelOrder) && newUnlockObject != null && !string.IsNullOrEmpty(newUnlockObject.GetDesc())) {
                // The drama's steps play only when the upgrade dialog calls back, so the drama
                // starts after the dialog instead of alongside it.
                var upgradeDialogContext = new UpgradeDialogContext {
                    LevelOrder     = currentLevelOrder,
                    unlockObject   = newUnlockObject,
                    callback = () => {
                        PlayDramas(currentDrama.Steps);
                    }
                };
                DialogManager.ShowDialog(DialogType.ObjectUpgradeDialog, upgradeDialogContext, DialogShowOption.STACK);
            }
            else {
                PlayDramas(currentDrama.Steps);
            }

            //F20结束的时候强制将工具小人变透明
            if (currentDrama.Tag == "A00128") {
                // This runs right after the drama starts or the dialog opens, not when the drama
                // completes.
                foreach (var tool in escapeTools) {
                    tool.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Applies each step to the child of viewTransform found by the step's Target path and silently
    /// skips targets that are not found. Animated steps swap in the animator controller that
    /// Resources returns for the step, if any, then play the state named by Value and wait for
    /// DramaCallback. Other steps set the active state from Value parsed as a bool and complete at
    /// once.
    /// </summary>
    private void PlayDramas(params DramaStepVO[] values) {
        for (int i = 0, imax = values.Length; i < imax; i++) {
            DramaStepVO dramaStepVo = values[i];

            var dramaItem = viewTransform.Find(dramaStepVo.Target);
            if (null != dramaItem) {
                if (dramaStepVo.Animated) {
                    //设置animator的controller跟播放状态
                    Animator dramaAnimator = dramaItem.GetComponent<Animator>();
                    RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(dramaStepVo));
                    if (null != controller) {
                        dramaAnimator.runtimeAnimatorController = controller;
                    }

                    var dramaCallback = dramaAnimator.GetComponent<DramaCallback>();

                    //DramaCallback永远只回调一次
                    if (null != dramaCallback) {
                        // count starts at -1, so completion happens on report number loops + 1.
                        // For example, loops 0 completes on the first report and loops 2 on the
                        // third.
                        int count = -1;
                        dramaCallback.OnDramaStepCompleted = loops => {
                            count++;
                            if (count == loops) {
                                // Clearing the handler stops later loop reports from chaining
                                // NextDramas or triggering completion a second time.
                                dramaCallback.OnDramaStepCompleted = null;
                                dramaCallback = null;

                                //判断是否有连续的动画
                                if (dramaStepVo is DramaStepSetVO dramaSetVo) {
                                    // A DramaStepSetVO chains its NextDramas only after this
                                    // step's animation has finished.
                                    PlayDramas(dramaSetVo.NextDramas);
                                }

                                //触发完成动画
                                if (dramaStepVo.TriggerComplete) {
                                    OnDramaCompleted(dramaStepVo);
                                }
                            }
                        };
                    }

                    // The object is activated before Play so that its animator can run the
                    // requested state.
                    dramaItem.gameObject.SetActive(true);
                    dramaAnimator.Play(dramaStepVo.Value);
                }
                else {
                    // bool.Parse accepts only true or false, in any letter case, so Value must
                    // hold one of these for a non-animated step.
                    dramaItem.gameObject.SetActive(bool.Parse(dramaStepVo.Value));

                    //触发完成动画
                    if (dramaStepVo.TriggerComplete) {
                        OnDramaCompleted(dramaStepVo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses what follows a finished step from its SkipTo. Empty shows level clear, "escape" in
    /// any case plays the escape-success animation, and any other value opens the drama dialog for
    /// that tag. A null step comes from OnWin when there is no drama, and shows level clear without
    /// message tracking.
    /// </summary>
    private void OnDramaCompleted(DramaStepVO dramaStepVo) {
        if (dramaStepVo == null) {
            LevelClearDialogContext levelClearDialogContext = new LevelClearDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), null);
            DialogManager.ShowDialog(DialogType.LevelClearDialog, levelClearDialogContext, DialogShowOption.STACK);
            return;
        }

        // Tracking is parented to the scene's tracking only when a scene context exists.
        var messagetracking = new MessageTracking(null, null) {Name = "game", Parent = sceneContext == null ? null : sceneContext.MessageTracking};
        if (string.IsNullOrEmpty(dramaStepVo.SkipTo)) {
            LevelClearDialogContext levelClearDialogContext = new LevelClearDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), messagetracking);
            DialogManager.ShowDialog(DialogType.LevelClearDialog, levelClearDialogContext, DialogShowOption.STACK);
        }
        else if (StringUtil.IsEqualToIgnoreCase("escape", dramaStepVo.SkipTo)) {
            ShowEscapeSuccessAnim();
        }
        else {
            var dramaVo = DramaManager.GetDramaVoByTag(dramaStepVo.SkipTo);
            var dramaContext = new DramaContext(currentLevelOrder, dramaVo, gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), false, messagetracking);
            DramaManager.ShowDramaAnimDialog(dramaContext, null);
        }
    }

    /// <summary>
    /// Snaps the newspaper to double scale and full transparency with zero-length tweens. After 0.5
    /// s the background fades to 0.6 while the newspaper spins 1080 degrees over 1 s and fades in
    /// and shrinks back over 0.5 s. A further 1 s pause after the spin means completion comes at
    /// 2.5 s.
    /// </summary>
    private void ShowEscapeSuccessAnim() {
        escapeNewspaper.transform.DOScale(2, 0);
        escapeNewspaper.DOFade(0, 0);

        escapeAnimBg.gameObject.SetActive(true);

        var success = DOTween.Sequence();
        success.AppendInterval(0.5f);
        success.Append(escapeAnimBg.DOFade(0.6f, 0.5f));
        success.Join(escapeNewspaper.transform.DOLocalRotate(new Vector3(0, 0, 1080), 1, RotateMode.FastBeyond360).SetEase(Ease.OutCirc));
        success.Join(escapeNewspaper.DOFade(1, 0.5f));
        success.Join(escapeNewspaper.transform.DOScale(1, 0.5f));
        success.AppendInterval(1f);
        success.OnComplete(() => {
            //播放逃脱成功动画
            var dramaVo = new DramaVO {
                Scene = "escape"
            };
            DramaManager.ShowDramaAnimDialog(new DramaContext(currentLevelOrder, dramaVo, gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), true, (MessageTracking)null), null);

            // Sets the pref that GameData.IsEscaped reads; isEscapeFinish here stays unchanged.
            CPlayerPrefs.SetBool("pref_key_escaped", true);
            Reg.PlatformAPI.ReportEvent("escaped", GameData.GetLevelName(currentLevelOrder));
        });
    }

    /// <summary>
    /// Back goes to the home scene and records a back_key behaviour event.
    /// </summary>
    protected override void GoBack() {
        SceneNavigator.GoHome();
        UserBehaviorUtil.TrackUserBehavior("game", "back_key");
    }
    
    /// <summary>
    /// Records the stickman status when the app quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
    }

    /// <summary>
    /// Records the status only when the app goes into the background (pause is true), not when it
    /// resumes.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
        }
    }
}
