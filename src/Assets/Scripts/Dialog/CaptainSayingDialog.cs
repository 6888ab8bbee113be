/*
 * Plays a character speaking a series of messages with a typewriter effect. The context turns
 * strings or prepared items into CaptainSayingItem entries, and each entry chooses which of two
 * portraits shows. The open animation slides the portrait in and then calls ShowMessage. Each tap
 * on the button advances to the next item, and after the last one PlayQuitAnim reverses the
 * entrance, closes the dialog and runs the context callback. Every animation is held in the
 * inherited tweener field so the next step can kill it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CaptainSayingItem
{
    public readonly string Message;
    /// <summary>
    /// When true, the speaker portrait switches from player1 to player2.
    /// </summary>
    public readonly bool IsWordlude;

    public CaptainSayingItem(string msg, bool isWord = false)
    {
        Message = msg;
        IsWordlude = isWord;
    }
}

public class CaptainSayingDialogContext : DialogContext
{
    public CaptainSayingDialogContext(string[] messages, System.Action callback = null, bool isWord = false, MessageTracking from = null)
        : base(from)
    {
        Callback = callback;
        Items = new CaptainSayingItem[messages.Length];
        // Every message gets the same portrait flag; Items must hold at least one entry, since
        // Initialize reads Items[0].
        for (var i = 0; i < messages.Length; i++)
            Items[i] = new CaptainSayingItem(messages[i], isWord);
    }

    public CaptainSayingDialogContext(string message, System.Action callback = null, bool isWord = false, MessageTracking from = null)
        : base(from)
    {
        Callback = callback;
        Items = new CaptainSayingItem[] {
            new CaptainSayingItem(message, isWord),
        };
    }

    public CaptainSayingDialogContext(CaptainSayingItem[] items, System.Action callback = null, MessageTracking from = null)
        : base(from)
    {
        Callback = callback;
        Items = items;
    }

    public CaptainSayingItem[] Items { get; private set; }

    public System.Action Callback { get; private set; }
}

public class CaptainSayingDialog : DialogBase<CaptainSayingDialogContext>
{
    [SerializeField] private Button myButton;
    [SerializeField] private Image playerImage;
    [SerializeField] private RectTransform dialog;
    [SerializeField] private CanvasGroup dialogCanvasGroup;
    [SerializeField] private Text messageText;
    [SerializeField] private ArrowTip arrowTip;
    [SerializeField] private Sprite player1;
    [SerializeField] private Sprite player2;

    private int currentIndex;
    private bool finishing;
    private float originPositionX;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.CaptainSayingDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        currentIndex = 0;
        finishing = false;

        playerImage.sprite = dialogContext.Items[currentIndex].IsWordlude ? player2 : player1;
        // Remembers the starting x before the open tween moves the portrait to 0, so the exit
        // animations can slide it back there.
        originPositionX = playerImage.rectTransform.anchoredPosition.x;
        dialog.gameObject.SetActive(false);
    }

    protected override void WillClose()
    {
        arrowTip.StopAnim();
        myButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    public override bool ShouldCloseOnEscape()
    {
        return true;
    }

    protected override void DoOpenAction()
    {
        playerImage.SetAlpha(0);
        tweener = DOTween.Sequence();
        tweener.Append(playerImage.DOFade(1.0f, 0.1f));
        tweener.Join(playerImage.rectTransform.DOAnchorPosX(0.0f, 0.3f));
        tweener.OnComplete(() => {
            dialog.gameObject.SetActive(true);
            ShowMessage();
        });
    }

    protected override void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        // Scaling to Vector3.forward flattens x and y to zero while keeping z at 1.
        tweener.Append(dialog.DOScale(Vector3.forward, 0.2f));
        tweener.Join(dialogCanvasGroup.DOFade(0, 0.2f));

        tweener.Append(playerImage.DOFade(0, 0.15f));
        tweener.Join(playerImage.rectTransform.DOAnchorPosX(originPositionX, 0.2f));
        tweener.OnComplete(() =>
        {
            // The callback runs after the base close action, once the exit animation has finished.
            var callback = dialogContext.Callback;
            base.DoCloseAction();
            if (callback != null)
                callback();
        });
    }

    private void ShowMessage()
    {
        arrowTip.StopAnim();
        messageText.text = string.Empty;
        // Resetting scale, alpha and text lets every message replay the same pop-in.
        dialog.localScale = Vector3.zero;
        dialogCanvasGroup.alpha = 0;

        tweener = DOTween.Sequence();
        tweener.Append(dialog.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        tweener.Join(dialogCanvasGroup.DOFade(1, 0.2f));
        tweener.Append(messageText.DOText(dialogContext.Items[currentIndex].Message, GetLettersPrintTime()));
        // The listener is added only after the text has finished typing, so taps during typing do
        // nothing.
        tweener.AppendCallback(() => {
            myButton.onClick.AddListener(OnDialogClick);
        });
        tweener.OnComplete(() => {
            arrowTip.PlayAnim();
        });
    }

    /// <summary>
    /// Typing time counts only characters outside rich-text tags: "&lt;b&gt;Hi&lt;/b&gt;" counts H
    /// and i, giving 2 × 0.03 = 0.06 seconds. A stray '&gt;' is never counted.
    /// </summary>
    private float GetLettersPrintTime(float letterPrimtTime = 0.03f)
    {
        var messageChars = dialogContext.Items[currentIndex].Message.ToCharArray();
        int count = 0;
        bool isInTag = false;

        foreach (char messageChar in messageChars)
        {
            if (messageChar == '<')
            {
                isInTag = true;
            }
            else if (messageChar == '>')
            {
                isInTag = false;
            }
            if (!isInTag && messageChar != '>')
            {
                count++;
            }
        }

        return count * letterPrimtTime;
    }

    private void OnDialogClick()
    {
        currentIndex++;
        // Removing the listeners first makes each tap advance by exactly one item.
        myButton.onClick.RemoveAllListeners();

        if (currentIndex < dialogContext.Items.Length)
        {
            // Kill(false) stops the running sequence without jumping to its end or firing its
            // OnComplete.
            tweener.Kill(false);
            tweener = null;
            playerImage.sprite = dialogContext.Items[currentIndex].IsWordlude ? player2 : player1;
            ShowMessage();
        }
        else if (!finishing)
        {
            tweener.Kill(false);
            tweener = null;

            finishing = true;
            myButton.onClick.RemoveAllListeners();
            PlayQuitAnim();
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Guide_ok");
    }

    private void PlayQuitAnim()
    {
        tweener = DOTween.Sequence();
        tweener.Append(dialog.DOScale(Vector3.forward, 0.2f));
        tweener.Join(dialogCanvasGroup.DOFade(0, 0.2f));

        tweener.Append(playerImage.DOFade(0, 0.15f));
        tweener.Join(playerImage.rectTransform.DOAnchorPosX(originPositionX, 0.2f));
        tweener.OnComplete(() =>
        {
            var callback = dialogContext.Callback;
            // Closes at once, since this sequence has already played the exit animation.
            CloseImmediate();
            if (callback != null)
                callback();
        });
    }
}
