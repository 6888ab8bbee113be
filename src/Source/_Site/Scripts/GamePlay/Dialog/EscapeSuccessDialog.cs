/*
 * Shows the escape ending: two messages fade in one after another, then the continue button scales
 * in. Continue stacks the level-clear dialog for the context's level and closes this one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EscapeSuccessDialog : DialogBase<DramaContext>
{
    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private CanvasGroup msg1;

    [SerializeField]
    private CanvasGroup msg2;

    public override DialogType DialogType
    {
        get { return DialogType.EscapeSuccessDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        continueButton.onClick.AddListener(OnContinueClicked);
    }

    protected override void WillClose()
    {
        continueButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    private void OnContinueClicked()
    {
        var from = dialogContext.From;
        // No ad objects are passed to the level-clear context here.
        var context = new LevelClearDialogContext(dialogContext.CurrentLevelOrder, GameData.IsLastLevel(dialogContext.CurrentLevelOrder), null, null, from);
        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
        Close();
    }

    protected override void DoOpenAction()
    {
        // Timeline: message 1 fades in over 0.5 s, a 0.3 s pause, message 2 fades in over 0.5 s, a
        // 2 s pause, then the button scales up over 0.5 s. That is 3.8 s in total.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(msg1.DOFade(1, 0.5f));
        sequence.AppendInterval(0.3f);
        sequence.Append(msg2.DOFade(1, 0.5f));
        sequence.AppendInterval(2f);
        sequence.Append(continueButton.transform.DOScale(1, 0.5f));
    }
}
