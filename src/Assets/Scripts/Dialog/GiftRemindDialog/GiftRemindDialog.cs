/*
 * Tells the player about a boost gift taken from the context's BoostObject, showing its picture,
 * name and day count. Both buttons only close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BoostObject must be set before Initialize, which reads its name and days without checks.
/// </summary>
public class GiftRemindDialogContext : DialogContext
{
    public GiftRemindDialogContext()
        : base()
    {
    }

    public BoostObject BoostObject { get; set; }
}

public class GiftRemindDialog : DialogBase<GiftRemindDialogContext>
{

    #region Fields

    [SerializeField] private Image image;
    [SerializeField] private Text remindText;
    [SerializeField] private Text messageText;
    [SerializeField] public Button claimBtn;
    [SerializeField] public Button closeBtn;
    private bool isRewarded;
    #endregion

    #region override methods
    public override DialogType DialogType
    {
        get { return DialogType.GiftRemindDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // The sprite path is built from the boost name, so a name of "x" loads "Images/spin_x";
        // SetNativeSize then sizes the image to that sprite.
        image.sprite = Resources.Load<Sprite>("Images/spin_" + dialogContext.BoostObject.name);
        image.SetNativeSize();
        remindText.text = dialogContext.BoostObject.name;
        messageText.text = string.Format("Boost escape {0} days", dialogContext.BoostObject.days);
        closeBtn.onClick.AddListener(OnCloseClicked);
        claimBtn.onClick.AddListener(OnCloseClicked);
    }

    public void OnCloseClicked()
    {
        Close();
    }
    #endregion
    protected override void WillClose()
    {
        base.WillClose();
        closeBtn.onClick.RemoveAllListeners();
        claimBtn.onClick.RemoveAllListeners();
    }
}
