/*
 * Drives one letter tile on the board: its sprite, state-coloured background, click routing, and
 * bomb and freeze animations. Initialize must run first, because it records the baseline size and
 * letter scale that SetSize scales from. SetLetter stores the LetterInfo and calls UpdateUI, which
 * maps the ColorState to a ButtonStateSprites entry and may start an explosion. Clicks become
 * EventDispatcher events. Bomb animations shrink the tile to zero scale, which
 * BombLettersWithBombFlag and ShouldBombWhenClear later read as the exploded state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Reg;
public class LetterBox : MonoBehaviour
{
    public RectTransform myRectTransform;
    public CanvasGroup CanvasGroup;

    [SerializeField]
    protected Image bgImage;
    [SerializeField]
    protected Image letterImage;
    [SerializeField]
    protected Image BombFlag;
    [SerializeField]
    protected Image guideImage;

    [SerializeField]
    protected Image rotate3DSide;
    [SerializeField]
    protected Image rotate3DBg;

    [SerializeField]
    protected Button clickButton;
    /// <summary>
    /// SetUseless indexes this array by the BgKinds enum value, and each entry holds its own
    /// stateBgSprites set.
    /// </summary>
    [SerializeField]
    protected LetterBgSpritesKinds[] letterBgSpritesKinds;

    [SerializeField]
    protected Image frozenImg;
    [SerializeField]
    protected Sprite frozenSprite;
    [SerializeField]
    protected Sprite frozenDoubleSprite;

    [SerializeField]
    protected Sprite BombSprite; //炸弹图标

	/// <summary>
	/// State backgrounds by index: 0 default, 1 gray, 2 blue, 3 yellow. Indexes 2 and 3 are used
	/// only in challenge mode.
	/// </summary>
	public ButtonStateSprites[] stateBgSprites;
    [SerializeField]
    protected Sprite[] rotate3DSides; //旋转过程侧面采用的两个图

    [SerializeField]
    protected ParticleSystem particle;

    [SerializeField]
    private BombExplosion bombExplosion;

    [SerializeField]
    private FrozenExplosion frozenExplosion;

    [SerializeField]
    private Animator rotateAnim;

    public LetterInfo LetterInfo { get; protected set; }
    public Image LetterImage { get; protected set; }
    public Image GuideImage { get; protected set; }
    public LetterBgKinds BgKinds { get; protected set; }
    public bool IsShowingGuide { get; private set; }
    public int Index { get; private set; }
    /// <summary>
    /// Gates OnClicked. Initialize turns it on and Dispose turns it off.
    /// </summary>
    private bool clickable;

    private Vector2 originalSize;
    private Vector3 letterOriginalScale;

    private bool challengeMode;

    private Vector3 initPos = Vector3.zero;//字母初始位置
    private float moveDuration = 0.1f;//字母移动时间

    public void Initialize(bool challengeMode)
    {
        this.challengeMode = challengeMode;
        originalSize = myRectTransform.sizeDelta;
        letterOriginalScale = letterImage.rectTransform.localScale;
        SetClickable(true);
    }

    public void Dispose()
    {
        SetClickable(false);
    }

    public void SetSize(Vector2 size)
    {
        myRectTransform.sizeDelta = size;
        // Scales the letter in proportion to the box, keeping z. With an original 100x100 box and
        // letter scale 1, size 80x120 gives letter scale 0.8 by 1.2.
        letterImage.rectTransform.localScale = new Vector3(letterOriginalScale.x * size.x / originalSize.x, letterOriginalScale.y * size.y / originalSize.y, letterOriginalScale.z);
    }

    public void SetLetterColor(string htmlColor)
    {
        UnityUtil.SetColor(letterImage, htmlColor);
    }

    public void SetLetterAlpha(float alpha)
    {
        UnityUtil.SetAlpha(letterImage, alpha);
    }

    public void SetLetter(LetterInfo info)
    {
        LetterInfo = info;
        // A '*' letter is a bomb tile and gets BombSprite instead of an alphabet sprite.
        if (info.Letter.ToString().Equals("*"))
        {
            letterImage.sprite = BombSprite;
        }
        else
        {
            letterImage.sprite = Alphabet.Instance.GetLetterSprite(LetterInfo.Letter);
        }
        LetterImage = letterImage;

        UpdateUI();
    }

    public void SetGuideState(bool isShowingGuide)
    {
        IsShowingGuide = isShowingGuide;
    }

    public void SetIndex(int index)
    {
        Index = index;
    }

    public void OnClicked()
    {
        // Taps are dropped while clicks are disabled or the frozen overlay is visible. A flagged
        // tile explodes and logs Play_bomb_word instead of sending ClickLetter.
        if (clickable && !frozenImg.gameObject.activeSelf)
        {
            if (BombFlag.gameObject.activeSelf)
            {
                BombAnim();
                FirebaseAnalyticsUtil.recordUserBehavior("Play_bomb_word");
            }
            else
            {
                OnCellClicked();
            }
        }
    }

    private void OnCellClicked()
    {
        int level = GameData.CurrentLevel;
        EventDispatcher.DispatchEvent(AppEventType.ClickLetter, LetterInfo);

        // ClickLetter is sent first. Then the first matching guide rule advances the guide,
        // passing 0 for the challenge and operation-zone guides and 1 for the how-to-play guide.
        if (challengeMode && ChallengeGameData.ShouldShowGuide())
        {
            EventDispatcher.DispatchEvent(AppEventType.MoveNextGuideLetter, 0);
        }
        else if (UserStrategy.IsGuideInOperationZone(level))
        {
            EventDispatcher.DispatchEvent(AppEventType.MoveNextGuideLetter, 0);
        }
        else if (UserStrategy.IsGuideInHowPlay(level))
        {
            EventDispatcher.DispatchEvent(AppEventType.MoveNextGuideLetter, 1);
        }
    }

    private void OnCellDragged(int slot)
    {
        EventDispatcher.DispatchEvent(AppEventType.DragLetter, LetterInfo, slot);
    }

    public void RequestSwap(LetterBox to)
    {
        EventDispatcher.DispatchEvent(AppEventType.SwapLetters, LetterInfo, to.LetterInfo);
    }
    public void UpdateUIChallenge()
    {
        // Gray tiles get the gray background and the same shrink-and-explode timeline as BombAnim
        // with its default 0.3 s delay.
        if (LetterInfo.state == ColorState.GRAY)
        {
            ChangeButtonState(stateBgSprites[1]);
            Sequence bombTweener = DOTween.Sequence();
            bombTweener.Append(myRectTransform.DOScale(1.1f, 0.1f));
            bombTweener.Append(myRectTransform.DOScale(0, 0.5f));
            bombTweener.InsertCallback(0.3f, () =>
            {
                bombExplosion.gameObject.SetActive(true);
                bombExplosion.PlayExplosionParticle();
            });
        }
        else if (LetterInfo.state == ColorState.BLUE)
        {
            ChangeButtonState(stateBgSprites[2]);
        }
        else if (LetterInfo.state == ColorState.YELLOW)
        {
            ChangeButtonState(stateBgSprites[3]);
        }
        else
        {
            ChangeButtonState(stateBgSprites[0]);
        }
    }

    public void UpdateUI(bool isClickBomb = false)
    {
        if (challengeMode)
        {
            UpdateUIChallenge();
            return;
        }

        // When a bomb was clicked, gray tiles also get the bomb flag and explode. The frozen
        // overlay is updated only in the last branch, for non-gray tiles outside the bomb path.
        if (isClickBomb)
        {
            if (LetterInfo.state == ColorState.GRAY)
            {
                ChangeButtonState(stateBgSprites[1]);
                ShowBombFlag();
                BombAnim();
            }
            else
            {
                ChangeButtonState(stateBgSprites[0]);
            }
        }
        else if (LetterInfo.state == ColorState.GRAY)
        {
            ChangeButtonState(stateBgSprites[1]);
            BombAnim();
        }
        else
        {
            ChangeButtonState(stateBgSprites[0]);
            if (UserStrategy.IsFrozenOptimizationMode())
            {
                // The overlay shows for both frozen states, using the double sprite for
                // FFOZENDOUBLE.
                frozenImg.gameObject.SetActive(LetterInfo.state == ColorState.FFOZEN || LetterInfo.state == ColorState.FFOZENDOUBLE);
                frozenImg.sprite = LetterInfo.state == ColorState.FFOZENDOUBLE ? frozenDoubleSprite : frozenSprite;
            }
            else
            {
                frozenImg.gameObject.SetActive(false);
            }
        }
    }

    public void BombAnim(float waifTime = 0.3f)
    {
        // Scale goes to 1.1 in 0.1 s, then to 0 over 0.5 s, so the tile ends at scale 0. The
        // explosion starts at waifTime, 0.3 s by default, which falls mid-shrink.
        Sequence bombTweener = DOTween.Sequence();
        bombTweener.Append(myRectTransform.DOScale(1.1f, 0.1f));
        bombTweener.Append(myRectTransform.DOScale(0, 0.5f));
        bombTweener.InsertCallback(waifTime, () =>
        {
            bombExplosion.gameObject.SetActive(true);
            bombExplosion.PlayExplosionParticle();
        });
    }


    public void UnFreezeAnim()
    {
        // A double freeze drops one level: the state becomes FFOZEN and UpdateUI redraws the
        // overlay for it. A single freeze clears to None and fades the overlay out over 0.5 s
        // before hiding it.
        if (LetterInfo.state == ColorState.FFOZENDOUBLE)
        {
            frozenExplosion.PlayExplosionParticle(2);
            LetterInfo.state = ColorState.FFOZEN;
            UpdateUI();
        }
        else
        {
            frozenExplosion.PlayExplosionParticle(1);
            LetterInfo.state = ColorState.None;
            frozenImg.DOFade(0, 0.5f).OnComplete(() =>
             {
                 frozenImg.gameObject.SetActive(false);
             });
        }
    }

    public void UnFreezeAndBomb()
    {
        // The state is cleared at once, not when the tween ends. The timeline matches BombAnim but
        // plays the frozen particle with 1.
        LetterInfo.state = ColorState.None;
        Sequence bombTweener = DOTween.Sequence();
        bombTweener.Append(myRectTransform.DOScale(1.1f, 0.1f));
        bombTweener.Append(myRectTransform.DOScale(0, 0.5f));
        bombTweener.InsertCallback(0.3f, () =>
         {
             frozenExplosion.PlayExplosionParticle(1);
         });
    }

    private void ShowBombFlag()
    {
        BombFlag.gameObject.SetActive(true);
    }

    public void BombLettersWithBombFlag()
    {
        // Tiles already at zero scale have exploded and are skipped. A tile mid-shrink still has a
        // positive scale and explodes again.
        if (myRectTransform.localScale.x > 0)
        {
            BombAnim();
        }
    }

    public bool ShouldBombWhenClear()
    {
        // This is an exact comparison, so a tile mid-tween (for example at 1.1 or 0.4) or already
        // exploded returns false.
        return myRectTransform.localScale.x == 1;
    }

    public void SetUseless()
    {
        if (LetterInfo.state == ColorState.GRAY)
        {
            // Gray uses sprite set 1 and side image 1 from the BgKinds entry. Any other state uses
            // set 0 and side image 0.
            ChangeButtonState(letterBgSpritesKinds[(int)BgKinds].stateBgSprites[1]);
            rotate3DSide.sprite = rotate3DSides[1];
        }
        else
        {
            ChangeButtonState(letterBgSpritesKinds[(int)BgKinds].stateBgSprites[0]);
            rotate3DSide.sprite = rotate3DSides[0];
        }
    }

    public void Hide()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public void Display()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
    }

    private void ChangeButtonState(ButtonStateSprites sprites)
    {
        // Only the normal sprite goes on the background image. The other three go into the
        // Button's SpriteState, which the Button uses for sprite-swap transitions.
        bgImage.sprite = sprites.NormalSprite;
        var spriteState = new SpriteState();
        spriteState.highlightedSprite = sprites.HighlightedSprite;
        spriteState.pressedSprite = sprites.PressedSprite;
        spriteState.disabledSprite = sprites.DisabledSprite;
        clickButton.spriteState = spriteState;
    }

    public void SetClickable(bool enable)
    {
        clickable = enable;
    }

    public void CloseButtonClicked()
    {
        // Disabling also tints the letter and background #C8C8C8. OpenButtonClicked restores
        // interactivity and white.
        clickButton.interactable = false;
        Color color;
        ColorUtility.TryParseHtmlString("#C8C8C8", out color);
        letterImage.color = color;
        bgImage.color = color;
    }

    public void OpenButtonClicked()
    {
        clickButton.interactable = true;
        letterImage.color = Color.white;
        bgImage.color = Color.white;
    }

    public void TransInit(Vector2 anchoredPosition, RectTransform parent)
    {
        myRectTransform.anchoredPosition = anchoredPosition;
        // anchoredPosition is set before reparenting with worldPositionStays false, so the value
        // holds in the new parent. initPos then records the resulting world position.
        myRectTransform.SetParent(parent, false);
        initPos = myRectTransform.position;
    }

    public void PlayRotateAnim()
    {
        // The animator is enabled only for a play and disabled again in OnRotateAnimComplete.
        rotateAnim.enabled = true;
        rotateAnim.Play("LetterRotate");
    }
    /// <summary>
    /// 动画回调
    /// </summary>
    public void OnRotateAnimComplete()
    {
        rotateAnim.enabled = false;
    }
}
