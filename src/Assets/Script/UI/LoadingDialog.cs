/*
 * Keeps at most one non-closable loading dialog in view: StartLoading asks for one only when no
 * instance is recorded, Awake records it, and EndLoading closes it immediately and clears the
 * reference that OnDestroy also clears.
 */
using static Reg;
using UnityEngine;

public class LoadingDialog : DialogBase
{
    static LoadingDialog instance;

    public static void StartLoading()
    {
        if (null == instance)
        {
            DialogManager.ShowDialog(DialogType.LoadingDialog, null, DialogShowOption.STACK);
        }
    }

    public static void EndLoading()
    {
        if (null != instance)
        {
            instance.CloseImmediate();
            instance = null;
        }
    }

    public override DialogType DialogType
    {
        get
        {
            return DialogType.LoadingDialog;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Does nothing when opened.
    /// </summary>
    protected override void DoOpenAction()
    {
    }

    /// <summary>
    /// Reports itself as not closable, so EndLoading, which uses CloseImmediate, dismisses it.
    /// </summary>
    public override bool Closable()
    {
        return false;
    }
}
