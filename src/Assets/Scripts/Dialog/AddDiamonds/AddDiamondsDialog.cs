/*
 * Shows the flying-coin animation that credits diamonds to the player. Initialize hands the amount
 * and callback to the AddDimondsAni, moves it to the context's start position while keeping its z,
 * and schedules Close after two seconds. The static AddDiamonds overloads open the dialog stacked
 * over whatever is showing, passing -1 for the display count and Vector3.zero for the position
 * when none is given.
 */
using DG.Tweening;
using UnityEngine;

public class AddDiamondsDialog : DialogBase<AddDiamondsDialogContext> {

    [SerializeField] private AddDimondsAni coin;

    public override DialogType DialogType {
        get {
            return DialogType.AddDiamondsAnimate_2;
        }
    }

    public override void Initialize(DialogContext context) {
        base.Initialize(context);
        coin.Creat(dialogContext.DiamondCount, dialogContext.CallBack);
        coin.transform.position = new Vector3(dialogContext.InitPos.x, dialogContext.InitPos.y, coin.transform.position.z);
        Invoke("Close", 2.0f);
    }

    protected override void WillClose() {
        base.WillClose();
        // Cancels the pending timed Close, then credits any amount the coins have not yet
        // credited, so an early close still pays out exactly once.
        CancelInvoke();
        coin.AddDiamond();
    }

    public void OnCloseClick() {
        SoundHelper.Button();
        Close();
    }

    public static void AddDiamonds(int diamonds, TweenCallback callback = null) {
        DialogManager.ShowDialog(DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, Vector3.zero, -1, callback), DialogShowOption.STACK);
    }

    public static void AddDiamonds(int diamonds, int showDiamondCount, TweenCallback callback = null) {
        DialogManager.ShowDialog(DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, Vector3.zero, showDiamondCount, callback), DialogShowOption.STACK);
    }

    public static void AddDiamonds(int diamonds, Vector3 initPos, TweenCallback callback = null) {
        DialogManager.ShowDialog(DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, initPos, -1, callback), DialogShowOption.STACK);
    }

    public static void AddDiamonds(int diamonds, int showDiamondCount, Vector3 initPos, TweenCallback callback = null) {
        DialogManager.ShowDialog(DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, initPos, showDiamondCount, callback), DialogShowOption.STACK);
    }
}
