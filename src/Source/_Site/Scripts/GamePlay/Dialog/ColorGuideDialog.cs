/*
 * Runs a three-step color tutorial: the extra-word clue tip, then the yellow tip, then the green
 * tip. All four continue buttons call one handler, which uses step to pick which tip to slide out.
 * Each hide then chains into sliding the next tip in. isFreeze blocks clicks while a tip is
 * moving. After the third tip the dialog closes and raises the next-guide event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ColorGuideDialogContext : DialogContext
{
    /// <summary>
    /// Vertical anchored position that Initialize applies to the dialog view.
    /// </summary>
    public float positionY;

    public ColorGuideDialogContext(MessageTracking from = null) : base(from)
    {
    }
}

public class ColorGuideDialog : DialogBase<ColorGuideDialogContext>
{
    /// <summary>
    /// 黄色标识提示信息
    /// </summary>
    [SerializeField]
    private RectTransform yellowGuideTip;

    [SerializeField]
    private GameObject yellowGuideLetters;

    /// <summary>
    /// 绿色标识提示信息
    /// </summary>
    [SerializeField]
    private RectTransform greenGuideTip;

    [SerializeField]
    private GameObject greenGuideLetter;

    /// <summary>
    /// 额外牌标识提示信息
    /// </summary>
    [SerializeField]
    private RectTransform clueGuideTip;

    [SerializeField]
    private GameObject clueGuideLetter;

    /// <summary>
    /// 确认按钮
    /// </summary>
    [SerializeField]
    private Button continueBtnClue;

    [SerializeField]
    private Button continueBtnGreen;

    [SerializeField]
    private Button continueBtnYellow;

    [SerializeField]
    private Button continueBtnOther;

    /// <summary>
    /// Index of the tip now shown: 0 is clue, 1 is yellow, 2 is green.
    /// </summary>
    private int step;

    /// <summary>
    /// Latest tip tween, killed in WillClose so its callbacks do not run after closing.
    /// </summary>
    private Sequence sequence;

    [SerializeField]
    private Text clueText;

    [SerializeField]
    private Text greenText;

    [SerializeField]
    private Text yellowText;

    private string clueStr;

    private string greenStr;

    private string yellowStr;

    /// <summary>
    /// Starts true, so clicks are ignored until the first tip has finished sliding in.
    /// </summary>
    private bool isFreeze = true;

    public override DialogType DialogType
    {
        get { return DialogType.ColorGuideDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        canvasGroup.alpha = 0;
        clueStr = "Extra words with color clues display in clue list";
        greenStr = "Correct letter\n" + "in Correct place";
        yellowStr = "Correct letter\n" + "in Wrong place";

        Vector3 v3 = viewRectTransform.anchoredPosition;
        // Casts the raw context argument; passing any other context type here throws
        // InvalidCastException.
        v3.y = ((ColorGuideDialogContext)context).positionY;
        viewRectTransform.anchoredPosition = v3;
        clueText.text = clueStr;
        yellowText.text = yellowStr;
        greenText.text = greenStr;
        continueBtnClue.onClick.AddListener(OnContinueButtonClicked);
        continueBtnYellow.onClick.AddListener(OnContinueButtonClicked);
        continueBtnGreen.onClick.AddListener(OnContinueButtonClicked);
        continueBtnOther.onClick.AddListener(OnContinueButtonClicked);
    }

    protected override void DoOpenAction()
    {
        ShowNextTip(clueGuideTip, clueGuideLetter, 0);
    }

    protected override void WillClose()
    {
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }
        continueBtnClue.onClick.RemoveAllListeners();
        continueBtnYellow.onClick.RemoveAllListeners();
        continueBtnGreen.onClick.RemoveAllListeners();
        continueBtnOther.onClick.RemoveAllListeners();
        base.WillClose();
    }

    protected override void DoCloseAction()
    {
        canvasGroup.DOFade(0, 0.2f).OnComplete(()=>
        {
            mainPanel.SetActive(false);
            Destroy(mainPanel);
        });
    }

    public void OnContinueButtonClicked()
    {
        if (isFreeze)
        {
            return;
        }
        // Step 0 hides the clue tip, and HideClue's type 1 then shows yellow. Step 1 hides yellow,
        // and type 2 shows green. Any later step ends the guide.
        if (step == 0)
        {
            HideClue(clueGuideTip, clueGuideLetter, 1);
            step++;
            UserBehaviorUtil.TrackUserBehavior("guide", "done_clue_tip", true);

        }
        else if (step == 1)
        {
            HideClue(yellowGuideTip, yellowGuideLetters, 2);
            step++;
            UserBehaviorUtil.TrackUserBehavior("guide", "done_yellow_tip", true);

        }
        else
        {
            OnClose();
            Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuide, 1);

            UserBehaviorUtil.TrackUserBehavior("guide", "done_green_tip", true);
        }
    }

    private void HideClue(RectTransform tip, GameObject letter, int type)
    {
        isFreeze = true;
        // Fades the whole group out in 0.1 s while sliding the tip to 1200 units right of the clue
        // tip's x, then hides the tip's letters.
        sequence = DOTween.Sequence();
        sequence.Append(canvasGroup.DOFade(0, 0.1f));
        sequence.Join(tip.DOAnchorPosX(clueGuideTip.anchoredPosition.x + 1200f, 0.2f));
        sequence.AppendCallback(() =>
        {
            letter.SetActive(false);
        });
        // Types 1 and 2 pick the next tip; any other type stops here with the panel faded out and
        // isFreeze still true.
        sequence.OnComplete(() =>
        {
            if (type == 1)
            {
                ShowNextTip(yellowGuideTip, yellowGuideLetters, type);
            }
            else if (type == 2)
            {
                ShowNextTip(greenGuideTip, greenGuideLetter, type);
            }
        });
    }

    private void ShowNextTip(RectTransform tip, GameObject letter, int type)
    {
        isFreeze = true;
        // The tip's layout position is its target. The tip is moved 800 units left, then slides
        // back there with an overshoot after the 0.1 s fade-in.
        Vector2 pos = tip.anchoredPosition;
        tip.anchoredPosition = pos + new Vector2(-800, 0);
        tip.gameObject.SetActive(true);
        letter.SetActive(true);
        sequence = DOTween.Sequence();
        sequence.Append(canvasGroup.DOFade(1, 0.1f));
        sequence.AppendCallback(() =>
        {
        });
        sequence.Append(tip.DOAnchorPos(pos, 0.3f).SetEase(Ease.OutBack));
        sequence.OnComplete(() =>
        {
            // Clicks are accepted again only once the tip has fully arrived.
            isFreeze = false;
        });
    }
}
