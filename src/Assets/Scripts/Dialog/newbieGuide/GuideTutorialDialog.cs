/*
 * Draws a tutorial spotlight: a mask shrinks onto a screen position while a hand image either
 * loops a tap gesture there or slides repeatedly toward a target. The context's IGuideObject is
 * attached in Initialize and detached in WillClose, so it can react while the dialog is up. With
 * isMustClick the hand shows and the full-screen button is hidden; otherwise the button closes the
 * dialog on any tap. Escape never closes it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideTutorialDialogContext : DialogContext
{
    public bool isMustClick;
    /// <summary>
    /// The defaults give a required tap, no tip and a mask scale of 3. A null handPosition makes
    /// the hand start at the mask position.
    /// </summary>
    public GuideTutorialDialogContext(IGuideObject obj, Vector3 maskPosition, Vector3? handPosition, Vector3? target = null, bool mustClick = true, string tip = "", float maskScaleValue = 3f, MessageTracking from = null) : base(from)
    {
        Object = obj;
        MaskPosition = maskPosition;
        MaskScaleValue = maskScaleValue;
        HandPosition = handPosition;
        Target = target;
        Tip = tip;
        isMustClick = mustClick;
    }

    public IGuideObject Object { get; private set; }

    public Vector3 MaskPosition { get; private set; }
    public float MaskScaleValue { get; private set; }
    public Vector3? Target { get; private set; }

    public Vector3? HandPosition { get; private set; }

    public string Tip { get; private set; }

}

public class GuideTutorialDialog : DialogBase<GuideTutorialDialogContext>
{
    [SerializeField] private Image _mask;
    [SerializeField] private Image _hand;
    [SerializeField] private Image _halo;
    [SerializeField] private Text tipText;
    [SerializeField] private Button clickButton;
    private Vector3 _maskPosition;
    private Vector3 _maskScale;
    private Vector3 _handClickPosition;
    private Vector3 _handTarget;
    private string prevSortingLayerName;
    public override DialogType DialogType
    {
        get { return DialogType.GuideTutorialDialog; }
    }


    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        _maskPosition = dialogContext.MaskPosition;
        _maskScale = new Vector3(dialogContext.MaskScaleValue, dialogContext.MaskScaleValue, 1);
        _handClickPosition = dialogContext.HandPosition.HasValue ? dialogContext.HandPosition.Value : _maskPosition;

        if (string.IsNullOrEmpty(dialogContext.Tip))
        {
            tipText.gameObject.SetActive(false);
        }
        else
        {
            tipText.gameObject.SetActive(true);
            tipText.text = dialogContext.Tip;
        }

        if (dialogContext.Object != null)
        {
            dialogContext.Object.OnAttach(this);
        }

        // When a tap is not required the hand is hidden, though DoOpenAction still starts its
        // tweens.
        clickButton.gameObject.SetActive(!dialogContext.isMustClick);
        _hand.gameObject.SetActive(dialogContext.isMustClick);

        clickButton.onClick.AddListener(OnClickButton);
    }
    private void OnClickButton() {
        OnClose();
    }
    protected override void WillClose()
    {
        if (dialogContext.Object != null)
        {
            dialogContext.Object.OnDetach();
        }

        clickButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    protected override void DoOpenAction()
    {
        PlayMaskAnim();
        if (dialogContext.Target.HasValue)
        {
            _halo.gameObject.SetActive(false);
            PlayHandClickAnim(dialogContext.Target.Value);
        }
        else
        {
            PlayHandClickAnim();
        }
    }

    /// <summary>
    /// Closing skips the base close action and finishes at once through DidClose.
    /// </summary>
    protected override void DoCloseAction()
    {
        DidClose();
    }

    public override bool ShouldCloseOnEscape()
    {
        return false;
    }

    private void PlayMaskAnim()
    {
        _mask.transform.position = _maskPosition;
        // With the default value of 3 the mask starts at scale (15,15,5) and shrinks to (3,3,1) in
        // 0.6 s. DOKill first stops any tween still running on the mask.
        _mask.transform.localScale = _maskScale * 5;
        _mask.transform.DOKill();
        _mask.transform.DOScale(_maskScale, 0.6F);
    }

    private void PlayHandClickAnim(Vector3 target)
    {
        // The start and the target are shifted by the same (1,-1,0), so the path keeps its
        // direction; a hand position of (2,3,0) starts the hand at (3,2,0).
        _hand.transform.position = _handClickPosition + new Vector3(1, -1, 0);
        target += new Vector3(1, -1, 0);
        var sequence = DOTween.Sequence();
        sequence.Append(_hand.transform.DOMove(target, 1.5F));
        sequence.Join(_hand.transform.DOScale(Vector3.one, 0.4F));
        // Each loop restarts the 1.5 s move from the start point, with the 0.4 s scale-back
        // running alongside it.
        sequence.SetLoops(-1);
    }

    /// <summary>
    /// Without a target the halo marks the tap. The hand dips to 0.9 in 0.4 s, then the halo grows
    /// from zero while fading out as the hand returns to full size, a 0.8 s cycle repeated forever.
    /// </summary>
    private void PlayHandClickAnim()
    {
        _hand.transform.position = _handClickPosition + new Vector3(1, -1, 0);
        _halo.transform.localScale = Vector3.zero;
        var sequence = DOTween.Sequence();
        sequence.Append(_hand.transform.DOScale(Vector3.one * 0.9f, 0.4F));
        sequence.Append(_halo.transform.DOScale(Vector3.one * 1f, 0.4F));
        sequence.Join(_halo.DOFade(0, 0.4F));
        sequence.Join(_hand.transform.DOScale(Vector3.one, 0.4F));
        sequence.SetLoops(-1);
    }
}
