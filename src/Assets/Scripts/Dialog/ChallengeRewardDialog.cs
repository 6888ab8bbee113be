/*
 * Offers three choices after a challenge. Home closes the dialog and returns to the home scene,
 * Continue loads the game scene with a blind transition without calling Close, and Shop stacks the
 * shop dialog with ChallengeReward as its source. Button listeners are added in Initialize and
 * removed in WillClose before the base runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeRewardDialog : DialogBase<DialogContext> {

    [SerializeField] private Button homeBtn;
    [SerializeField] private Button continueBtn;
    [SerializeField] private Button ShopBtn;

    public override DialogType DialogType {
        get {
            return DialogType.ChallengeRewardDialog;
        }
    }

    public override void Initialize(DialogContext context) {
        base.Initialize(context);
        InitialButton();
    }

    private void InitialButton() {
        homeBtn.onClick.AddListener(OnCloseClick);
        continueBtn.onClick.AddListener(OnContinueClick);
        ShopBtn.onClick.AddListener(OnShopClick);
    }

    protected override void WillClose() {
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers() {
        homeBtn.onClick.RemoveAllListeners();
        continueBtn.onClick.RemoveAllListeners();
        ShopBtn.onClick.RemoveAllListeners();
    }

    private void OnCloseClick() {
        SoundHelper.Button();
        Close();
        SceneNavigator.GoHome(false);
    }

    private void OnContinueClick() {
        SoundHelper.Button();
        SceneNavigator.GoGame(TransitionType.Blind);
    }

    private void OnShopClick() {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("ChallengeReward"), DialogShowOption.STACK);
    }

    /// <summary>
    /// Escape runs the base close handling and then also returns home with a flash transition.
    /// </summary>
    public override void OnEscapeClose() {
        base.OnEscapeClose();
        SceneNavigator.GoHome(false, TransitionType.Flash);
    }
}
