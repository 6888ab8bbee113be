/*
 * Shows a coin reward and credits it through AddDiamondsDialog.AddDiamonds when the dialog is
 * dismissed. The amount and wording come from FreeCoinsClamDialogContext, and DoOpenAction starts
 * an endless rotation of the light image behind the reward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Carries the coin amount and whether the reward is a welcome-back gift or an ad reward.
/// </summary>
public class FreeCoinsClamDialogContext : DialogContext
{
    public FreeCoinsClamDialogContext() : base()
    {
    }

    public int coins { get; set; }
    public FreeCoinsType type { get; set; }
}

public class FreeCoinsClamDialog : DialogBase<FreeCoinsClamDialogContext>
{
    [SerializeField] private Button clamButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Text titleText;
    [SerializeField] private Text coinText;
    [SerializeField] private Text msgText;
    [SerializeField] private Image lightImage;
    private int coins;
    public override DialogType DialogType
    {
        get { return DialogType.FreeCoinsClamDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Without a context the reward falls back to 200 coins, shown as "+200", and the title and
        // message keep their prefab text.
        coins = dialogContext != null ? dialogContext.coins : 200;
        coinText.text = String.Format("+{0}", coins);

        if(dialogContext != null){
            // Welcomback yields "Congratulations!" and "REWARD"; every other type yields the
            // ad-watching wording.
            msgText.text = dialogContext.type == FreeCoinsType.Welcomback ? "Congratulations!" : "Thank you for watching!";
            titleText.text = dialogContext.type == FreeCoinsType.Welcomback ? "REWARD" : "FREE COINS";
        }

        clamButton.onClick.AddListener(OnClamClicked);
        closeButton.onClick.AddListener(OnCloseClicked);

        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_popup_show");
    }

    protected override void WillClose()
    {
        base.WillClose();

        clamButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    protected override void DoOpenAction()
    {
        base.DoOpenAction();
        LightImageAnim();
    }

    private void OnClamClicked(){
        AddDiamondsDialog.AddDiamonds(coins);
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_popup_collect");
    }

    /// <summary>
    /// Closing credits the same coins as collecting; only the analytics event differs.
    /// </summary>
    private void OnCloseClicked(){
        AddDiamondsDialog.AddDiamonds(coins);
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint_popup_close");
    }

    /// <summary>
    /// Turns the light 180° around z in 3.8 s at constant speed and repeats forever; the sequence
    /// is kept in the inherited tweener field.
    /// </summary>
    private void LightImageAnim()
    {
        tweener = DOTween.Sequence();
        tweener.Append(lightImage.transform.DORotate(new Vector3(0, 0, 180), 3.8f).SetEase(Ease.Linear));
        tweener.SetLoops(-1);
    }
}
