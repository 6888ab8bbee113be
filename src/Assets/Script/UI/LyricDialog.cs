/*
 * Shows a speech bubble with one line from a fixed message pool, then hands on to the level-clear
 * dialog. The context carries the level order and last-level flag, which Finish passes into
 * LevelClearDialogContext along with the From tracking. Messages are picked from a static index
 * queue shared by every instance. The queue is refilled and reordered by Shuffle when empty, and
 * each dialog takes and removes the front entry, so a message comes back only after the queue is
 * used up. Opening fades in and pops the bubble, the text animation calls Close when done, and
 * closing waits two seconds and darkens the mask before Finish runs.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LyricDialogContext : DialogContext
{
    /// <summary>
    /// The two constructors differ only in how the source goes to DialogContext: as a string or as
    /// a MessageTracking.
    /// </summary>
    public LyricDialogContext(int levelOrder, bool isLastLevel, string from = null)
        : base(from)
    {
        CurrentLevelOrder = levelOrder;
        IsLastLevel = isLastLevel;
    }

    public LyricDialogContext(int levelOrder, bool isLastLevel, MessageTracking messageTracking = null)
        : base(messageTracking)
    {
        CurrentLevelOrder = levelOrder;
        IsLastLevel = isLastLevel;
    }

    public int CurrentLevelOrder { get; protected set; }
    public bool IsLastLevel { get; protected set; }
}

public class LyricDialog : DialogBase<LyricDialogContext>
{
    [SerializeField] private Image maskImage;
    [SerializeField] private Image bubbleImage;
    [SerializeField] private TextUpdateAnimation msgText;
    private string message;
    private static string[] Messages = new string[] {
        "Good Weather? Let's solve more levels today!",
        "Great job! you are on the way to beat this game.",
        "Come on! See you in next chapter!",
        "Freedom is so good!",
        "I want to swim! Do you come with me?",
        "What a good game! I love it so much.",
        "Come to eat and drink, to swim, to party!",
        "It is an occasion for you to celebrate!", 
        "Pass next 10 level and you will beyond 1000 players.",
        "You're so good at this puzzle, I will make more difficult.", 
        };

    private static List<int> WillShowMessages;

    private int currentLevelOrder;

    private bool isLastLevel;

    private MessageTracking from;


    public override DialogType DialogType
    {
        get
        {
            return DialogType.LyricDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Ten messages give indices 0..9; after ten dialogs the list is empty and is rebuilt on
        // the next one.
        if (CollectionHelper.IsNullOrEmpty(WillShowMessages))
        {
            WillShowMessages = Enumerable.Range(0, Messages.Length).ToList();
            WillShowMessages.Shuffle();
        }
        currentLevelOrder = dialogContext.CurrentLevelOrder;
        isLastLevel = dialogContext.IsLastLevel;
        from = dialogContext.From;
        message = Messages[WillShowMessages[0]];
        WillShowMessages.RemoveAt(0);
        bubbleImage.rectTransform.localScale = Vector3.zero;
        canvasGroup.alpha = 0;
    }

    protected override void DoOpenAction()
    {
        tweener = DOTween.Sequence()
            .Append(canvasGroup.DOFade(1f, 0.15f))
            .Join(bubbleImage.rectTransform.DOScale(1f, 0.5f).SetEase(Ease.OutBack))
            .OnComplete(() =>
            {
                // Close is the callback, so the dialog closes itself once the text effect
                // finishes.
                msgText.StartEffect(message, Close);
            });
    }

    protected override void DoCloseAction()
    {
        tweener = DOTween.Sequence()
        .AppendInterval(2f)
        .Append(maskImage.DOFade(0.9f, 0.8f))
        .OnComplete(Finish);
    }

    protected override void WillClose()
    {
        // Kills the current tween and clears the field before the base close runs.
        tweener.Kill();
        tweener = null;
        base.WillClose();
    }

    public override void OnEscapeClose()
    {
        //DO NOT ALLOW ESCAPE.
    }

    private void Finish()
    {
        tweener.Kill();
        tweener = null;
        // DidClose runs before the level-clear dialog is stacked.
        DidClose();
        LevelClearDialogContext context = new LevelClearDialogContext(currentLevelOrder, isLastLevel, null, null, from);

        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
    }
}
