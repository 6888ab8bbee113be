/*
 * The side story's final screen. Its continue button runs a blind transition and then goes back to
 * the game. The button handler is attached in Initialize and removed in WillClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideStoryEndDialog : DialogBase<DramaContext>
{
    [SerializeField]
    private Button continueButton;

    public SideStoryEndDialog()
    {
    }

    public override DialogType DialogType { get { return DialogType.SideStoryEndDialog; } }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        continueButton.onClick.AddListener(OnContinueClicked);
    }

    private void OnContinueClicked()
    {
        SceneNavigator.ShowTransation(() =>
        {
            SceneNavigator.GoGame(TransitionType.None); ;
        }, TransitionType.Blind);
    }

    protected override void WillClose()
    {
        // Removes the handler added in Initialize, so a later Initialize on this instance leaves
        // exactly one handler attached.
        continueButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    protected override void DoOpenAction()
    {
    }

    protected override void DoCloseAction()
    {
        DidClose();
    }
}
