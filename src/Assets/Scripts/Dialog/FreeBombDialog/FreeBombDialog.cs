/*
 * Offers the player a free bomb. The yes button raises AppEventType.UseFreeBomb through the global
 * dispatcher, while close and no-thanks only dismiss the dialog. The opening and each of the three
 * choices are logged as analytics events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FreeBombDialog : DialogBase<DialogContext>
{
    [SerializeField] private Button closeBtn;
    [SerializeField] private Button quitBtn;
    [SerializeField] private Button useBombBtn;
    public override DialogType DialogType
    {
        get { return DialogType.FreeBombDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        InitialButton();

        // Forces the dialog fully visible on opening.
        canvasGroup.alpha = 1;

        FirebaseAnalyticsUtil.recordUserBehavior("Play_free_boom_show");
    }

    private void InitialButton()
    {
        closeBtn.onClick.AddListener(OnCloseClick);
        useBombBtn.onClick.AddListener(OnBombClick);
        quitBtn.onClick.AddListener(OnNoThxsClick);
    }

    /// <summary>
    /// Listeners are dropped before closing so that a later Initialize on this instance doesn't add
    /// a second handler to each button.
    /// </summary>
    protected override void WillClose()
    {
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        closeBtn.onClick.RemoveAllListeners();
        useBombBtn.onClick.RemoveAllListeners();
        quitBtn.onClick.RemoveAllListeners();
    }
    private void OnCloseClick()
    {
        Close();
        SoundHelper.Button();
        FirebaseAnalyticsUtil.recordUserBehavior("Play_free_boom_close");
    }

    private void OnNoThxsClick()
    {
        Close();
        SoundHelper.Button();
        FirebaseAnalyticsUtil.recordUserBehavior("Play_free_boom_nothxs");
    }

    private void OnBombClick()
    {
        // The choice is logged first, then UseFreeBomb is raised; the effect of the bomb is left
        // to the event's listeners.
        FirebaseAnalyticsUtil.recordUserBehavior("Play_free_boom_yes");
        Reg.EventDispatcher.DispatchEvent(AppEventType.UseFreeBomb);
        Close();
        SoundHelper.Button();
    }
}
