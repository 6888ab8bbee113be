/*
 * Base for tutorial guides that step through a group of steps loaded by key and save progress
 * through GuideManager. Subclasses advance with MoveNext, MoveToStep or MoveToEnd. Each one saves
 * the record, and when the step ends a group that has a successor, it starts the successor. The
 * Show overloads open a stacked tutorial dialog with a mask. OnAttach and OnDetach lift the
 * objects chosen by SetElements above that mask by giving them their own canvas, then remove it
 * afterwards.
 */
#region

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

public abstract class GuideObject : MonoBehaviour, IGuideObject
{
    [HideInInspector] public GuideGroupVO GroupVo;

    public abstract string GroupKey { get; }
    /// <summary>
    /// Saved progress for this group; a StepId at or past GroupVo.EndStepId means finished.
    /// </summary>
    protected GuideRecord guideRecord;
    /// <summary>
    /// Tutorial dialog currently attached; DoAction closes it before the next step's action runs.
    /// </summary>
    protected DialogBase dialog;
    protected List<GameObject> elements = new List<GameObject>();

    protected virtual void Awake()
    {
        GroupVo = GuideManager.GetGroup(GroupKey);
        guideRecord = GuideManager.GetGuideRecord(GroupKey);
        // Registration lets another group's TriggerNext find this object by key.
        GuideManager.Resigter(GroupKey, this);
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual bool TryTriggerSelf()
    {
        DoAction();
        return false;
    }

    /// <summary>
    /// If the next group has a live object, it is advanced only when it hasn't started (step 0 or
    /// less) and isn't finished. Without a live object, the stored record moves one step forward
    /// and is saved. A record at 0 with EndStepId 3 becomes GetNextStep(0).Id, so that group's
    /// object loads on its first step when created.
    /// </summary>
    private void TriggerNext()
    {
        var nextGuideObject = GuideManager.Get(GroupVo.NextKey);
        if (null != nextGuideObject)
        {
            if (nextGuideObject.guideRecord.StepId <= 0 && !nextGuideObject.IsCompleted())
            {
                nextGuideObject.MoveNext();
            }
        }
        else if (!string.IsNullOrEmpty(GroupVo.NextKey))
        {
            var tmpGuideRecord = GuideManager.GetGuideRecord(GroupVo.NextKey);
            if (tmpGuideRecord != null)
            {
                var tmpGuideGroupVO = GuideManager.GetGroup(GroupVo.NextKey);
                if (tmpGuideRecord.StepId <= 0 && tmpGuideRecord.StepId < tmpGuideGroupVO.EndStepId)
                {
                    var tmpGuideStepVO = tmpGuideGroupVO.GetNextStep(tmpGuideRecord.StepId);
                    tmpGuideRecord.StepId = tmpGuideStepVO.Id;
                    GuideManager.SaveGuideRecord(GroupVo.NextKey, tmpGuideRecord, true);
                }
            }
        }
    }

    protected bool IsCompleted()
    {
        return guideRecord.StepId >= GroupVo.EndStepId;
    }

    /// <summary>
    /// Jumps straight to the end step without running DoAction, then starts the next group if there
    /// is one.
    /// </summary>
    protected void MoveToEnd()
    {
        if (!IsCompleted())
        {
            guideRecord.StepId = GroupVo.EndStepId;
            GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);

            if (GroupVo.HasNext())
            {
                TriggerNext();
            }
        }
    }

    protected void MoveNext()
    {
        if (!IsCompleted())
        {
            var guideStepVO = GroupVo.GetNextStep(guideRecord.StepId);
            guideRecord.StepId = guideStepVO.Id;
            GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);

            DoAction();

            if (guideStepVO.IsEnd && GroupVo.HasNext())
            {
                TriggerNext();
            }
        }
    }

    /// <summary>
    /// Sets any step directly; chaining uses that step's IsEnd flag, so jumping to a step that
    /// isn't an end step doesn't start the next group.
    /// </summary>
    protected void MoveToStep(int stepId)
    {
        if (!IsCompleted())
        {
            guideRecord.StepId = stepId;
            GuideManager.SaveGuideRecord(GroupKey, guideRecord, true);

            DoAction();

            if (GroupVo.GetStep(guideRecord.StepId).IsEnd && GroupVo.HasNext())
            {
                TriggerNext();
            }
        }
    }

    protected virtual void DoAction()
    {
        // The field is cleared before OnClose so re-entry while closing doesn't close the same
        // dialog twice.
        var tempDialog = dialog;
        dialog = null;
        if (null != tempDialog)
        {
            tempDialog.OnClose();
            tempDialog = null;
        }
    }

    /// <summary>
    /// These overloads feed the six-argument Show with must-click set; only the overload taking
    /// isMustClicked can turn it off.
    /// </summary>
    public void Show(Vector3 maskPosition, string tip = "", float maskScaleValue = 3,
        string from = null)
    {
        Show(maskPosition, null, null, tip, maskScaleValue, new MessageTracking() {Name = from});
    }

    public void Show(Vector3 maskPosition, float maskScaleValue = 3, string from = null)
    {
        Show(maskPosition, null, null, string.Empty, maskScaleValue, new MessageTracking() {Name = from});
    }

    public void ShowWithTarget(Vector3 maskPosition, Vector3? target, float maskScaleValue = 3, string from = null)
    {
        Show(maskPosition, target, null, string.Empty, maskScaleValue, new MessageTracking() {Name = from});
    }

    public void ShowWithHandPostion(Vector3 maskPosition, Vector3? handPosition, float maskScaleValue = 3,
        string from = null)
    {
        Show(maskPosition, null, handPosition, string.Empty, maskScaleValue, new MessageTracking() {Name = from});
    }

    public void Show(Vector3 maskPosition, Vector3? target, Vector3? handPosition, string tip = "",
        float maskScaleValue = 3, MessageTracking from = null)
    {
        var context = new GuideTutorialDialogContext(this, maskPosition, handPosition, target, true, tip,
            maskScaleValue, from);
        DialogManager.ShowDialog(DialogType.GuideTutorialDialog, context, DialogShowOption.STACK);
    }

    public void Show(Vector3 maskPosition, string tip = "", bool isMustClicked = true,
        float maskScaleValue = 3)
    {
        var context = new GuideTutorialDialogContext(this, maskPosition, null, null, isMustClicked, tip,
            maskScaleValue, null);
        DialogManager.ShowDialog(DialogType.GuideTutorialDialog, context, DialogShowOption.STACK);
    }

    /// <summary>
    /// Replaces rather than appends the objects to lift; null entries are skipped when attaching.
    /// </summary>
    public void SetElements(params GameObject[] value)
    {
        elements.Clear();
        elements.AddRange(value);
    }

    public void OnAttach(DialogBase value)
    {
        dialog = value;
        AttachAllElements();
    }

    public void OnDetach()
    {
        DetachAllElements();
    }

    private void AttachAllElements()
    {
        foreach (var item in elements)
        {
            if (null != item)
            {
                AttachElement(item);
            }
        }
    }

    private void DetachAllElements()
    {
        foreach (var item in elements)
        {
            if (null != item)
            {
                DetachElement(item);
            }
        }

        // Cleared after detaching, so the next tutorial dialog needs a fresh SetElements call.
        elements.Clear();
    }

    public static void AttachElement(GameObject target)
    {
        // An existing Canvas is reused with its own sorting; only a newly added one goes on the
        // UIGuide layer.
        var canvas = target.GetComponent<Canvas>();
        if (null == canvas)
        {
            canvas = target.AddComponent<Canvas>();
            //启用覆盖排序来改变UI的渲染层级
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UIGuide";
        }

        var gr = target.GetComponent<GraphicRaycaster>();
        if (null == gr)
        {
            target.AddComponent<GraphicRaycaster>();
        }

        // Objects with a SetVisible method receive false; objects without one ignore the message.
        target.SendMessage("SetVisible", false, SendMessageOptions.DontRequireReceiver);
    }

    public static void DetachElement(GameObject target)
    {
        // The raycaster is destroyed first because GraphicRaycaster requires a Canvas. Both are
        // removed even if the target had them before AttachElement.
        var gr = target.GetComponent<GraphicRaycaster>();
        if (null != gr)
        {
            DestroyImmediate(gr);
        }

        var canvas = target.GetComponent<Canvas>();
        if (null != canvas)
        {
            DestroyImmediate(canvas);
        }

        target.SendMessage("SetVisible", true, SendMessageOptions.DontRequireReceiver);
    }
}
