/*
 * Shows the result panel after a challenge level. It marks up to three day slots as done, switches
 * the crown, title art and text between a final-clear and a plain win, and pops these in with
 * scale tweens. Half a second later it grants coins based on the level. Continue closes the panel
 * and raises the next-level event, Shop stacks the shop dialog on top, and Escape returns home.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins;

public class ChallengeWinDialog : global::DialogBase<ChallengeWinDialogContext>
{
    [SerializeField]
    private Image crownImage;

    [SerializeField]
    private Image[] dayImage;

    [SerializeField]
    private Button continueBtn;

    [SerializeField]
    private Button shopBtn;

    [SerializeField]
    private Image titleImage;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text coinText;

    [SerializeField]
    private Sprite overDaySprite;

    [SerializeField]
    private Sprite undoneDaySprite;

    [SerializeField]
    private Sprite crownSprite1;

    [SerializeField]
    private Sprite crownSprite2;

    [SerializeField]
    private Sprite titleSprite1;

    [SerializeField]
    private Sprite titleSprite2;

    /// <summary>
    /// Coins granted by this panel, read later by the delayed callback in ShowAni.
    /// </summary>
    private int coinNum;

    public override DialogType DialogType
    {
        get { return DialogType.ChallengeWinDialog; }
    }

    public override void Initialize(global::DialogContext context)
    {
        base.Initialize(context);
        InitialButton();
        // This runs before coinNum is set. That still works because ShowAni only reads coinNum in
        // a callback that fires after a 0.5 s interval, long after Initialize returns.
        UnlockProgress(dialogContext.CurrentLevel);
        ShowAni();
        // Level 1 gives 4 coins and level 2 gives 6. Any other value, including 0, negatives and 3
        // or more, gives 10.
        if(dialogContext.CurrentLevel == 1)
        {
            coinNum = 4;
        }else if(dialogContext.CurrentLevel == 2)
        {
            coinNum = 6;
        }else
        {
            coinNum = 10;
        }
        coinText.text = "+" + coinNum;
    }

    private void InitialButton()
    {
        continueBtn.onClick.AddListener(OnContinueClick);
        shopBtn.onClick.AddListener(OnShopClick);
    }

    protected override void WillClose()
    {
        RemoveAllButtonHandlers();
        base.WillClose();
    }

    private void RemoveAllButtonHandlers()
    {
        continueBtn.onClick.RemoveAllListeners();
        shopBtn.onClick.RemoveAllListeners();
    }

    private void OnShopClick()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("ChallengeWin"), DialogShowOption.STACK);
    }

    private void OnContinueClick()
    {
        SoundHelper.Button();
        // Closes first, then raises the next-level event.
        Close();
        Reg.EventDispatcher.DispatchEvent(AppEventType.NextLevelClick);
    }

    public void UnlockProgress(int progress)
    {
        // Clamps to 0..3 so the three-slot day array is never indexed past its end. Level 2 stays
        // 2 (two done slots, plain win), level 5 becomes 3 (all done, clear title), and 0 or
        // negatives become 0.
        progress = progress < 1 ? 0 : progress > 3 ? 3 : progress;
        ChangeDaySprite(progress);
        ChangeTitle(progress);

    }

    private void ChangeDaySprite(int progress)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i < progress)
            {
                dayImage[i].sprite = overDaySprite;
            }
            else
            {
                dayImage[i].sprite = undoneDaySprite;
            }
        }
    }

    private void ChangeTitle(int progress)
    {
        crownImage.sprite = progress == 3 ? crownSprite1 : crownSprite2;
        titleImage.sprite = progress == 3 ? titleSprite1 : titleSprite2;
        titleText.text = progress == 3 ? "CHALLENCE CLEAR!" : "WIN";
    }

    private void ShowAni()
    {
        // The crown pops at once; the title image and text follow 0.3 s later.
        DoScale(crownImage.rectTransform, 0.0f);
        DoScale(titleImage.rectTransform, 0.3f);
        DoScale(titleText.rectTransform, 0.3f);
        // An empty sequence used only as a 0.5 s timer before the coin reward.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.OnComplete(() =>
        {
            AddDiamondsDialog.AddDiamonds(coinNum, null);
        });
    }

    private void DoScale(RectTransform rectTransform, float delay)
    {
        // Grows to 1.2x over 0.3 s, then settles back to 1x over 0.2 s with an overshoot ease. The
        // delay applies to the first tween.
        rectTransform.DOScale(Vector3.one * 1.2f, 0.3f).OnComplete(() =>
        {
            rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        }).SetDelay(delay);
    }

    public override void OnEscapeClose()
    {
        base.OnEscapeClose();
        SceneNavigator.GoHome(false, TransitionType.Flash, null);
    }
}
