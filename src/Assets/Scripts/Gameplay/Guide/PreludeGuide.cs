/*
 * Plays the opening story as four typed dialog lines, each with its own face sprite, stepping
 * through them with a shared index that both the dialog and the button visuals read. Init runs at
 * step 1 and shows the full-screen and dialog elements, wires the buttons, types the first line
 * and advances the guide record. Each ShowDialog fades the button group out, disables continue,
 * types its line and increments index. When typing finishes, ShowButton re-enables continue,
 * resizes it and fades the group in. After the fourth line, ShowButton swaps continue for the play
 * button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PreludeGuide : GuideObject
{
    [SerializeField]
    private Button fullScreenBtn;

    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Image playImage;

    [SerializeField]
    private Button challengeButton;

    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private Image continueImage;

    [SerializeField]
    private Image dialogImage;

    [SerializeField]
    private Text dialogText;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Image manHead;

    [SerializeField]
    private Animator ani;

    [SerializeField]
    private Sprite button_Blue;

    [SerializeField]
    private Sprite button_Yellow;

    [SerializeField]
    private Sprite[] button_Sprites;

    [SerializeField]
    private Sprite smile_face;

    [SerializeField]
    private Sprite helpless_face;

    /// <summary>
    /// Number of lines started so far. ShowDialog reads it before incrementing; ShowButtonText and
    /// the size helpers read it afterwards and use index - 1 for sprites.
    /// </summary>
    private int index;

    /// <summary>
    /// Typing tween for the current line; it is killed before a new line starts, so a stale one
    /// does not call ShowButton.
    /// </summary>
    private Sequence _sequence;

    public override string GroupKey
    {
        get
        {
            return "game_prelude";
        }
    }

    protected override void DoAction()
    {
        base.DoAction();
        switch (guideRecord.StepId)
        {
            case 1:
                Init();
                break;
        }
    }

    private void Init()
    {
        fullScreenBtn.gameObject.SetActive(true);
        // Tapping anywhere calls ShowButton, which brings the button group back without waiting
        // for the typing to finish.
        fullScreenBtn.onClick.AddListener(ShowButton);

        dialogImage.gameObject.SetActive(true);
        ChangeButtonState();
        continueButton.onClick.AddListener(PlayButtonClick);
        PlayButtonClick();

        MoveNext();

        // These run after the first line has started: play gets the last sprite, the animator is
        // turned off, and the group alpha is set to 0 at once rather than through the fade.
        playImage.sprite = button_Sprites[button_Sprites.Length - 1];
        manHead.gameObject.SetActive(true);
        ani.enabled = false;
        canvasGroup.alpha = 0;
    }

    private void PlayButtonClick()
    {
        // From index 4 on, no case matches, so later clicks do nothing.
        switch (index)
        {
            case 0:
                ShowDialog("Life in the prison is so hard and boring, right?");
                manHead.sprite = helpless_face;
                break;
            case 1:
                ShowDialog("I must break out from here, would you give me a hand?");
                manHead.sprite = smile_face;
                break;

            case 2:
                ShowDialog("There will be a word puzzle everyday.");
                manHead.sprite = smile_face;
                break;
            case 3:
                ShowDialog("Finding the answer word will lead me out.");
                manHead.sprite = smile_face;
                break;
        }
        
        
    }

    private void ShowDialog(string str)
    {
        ChangeButtonEvent(false);
        // Fades the button group out over 0.3 s while the next line types.
        DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0, 0.3f);

        if(_sequence != null)
        {
            _sequence.Kill();
        }
        // Each case blanks the text and types the line, taking 2 s for the first two lines and 1.5
        // s for the last two; the fourth passes false as DOText's rich-text flag.
        switch (index)
        {
            case 0:
                playImage.sprite = button_Sprites[0];
                dialogText.text = string.Empty;

                _sequence = DOTween.Sequence()
                    .Append(dialogText.DOText(str, 2f).OnComplete(() => { ShowButton(); }));
                break;
            case 1:
                playImage.sprite = button_Sprites[1];
                dialogText.text = string.Empty;

                _sequence = DOTween.Sequence()
                    .Append(dialogText.DOText(str, 2f).OnComplete(() => { ShowButton(); }));
                break;
            case 2:
                playImage.sprite = button_Sprites[2];
                dialogText.text = string.Empty;

                _sequence = DOTween.Sequence()
                    .Append(dialogText.DOText(str, 1.5f).OnComplete(() => { ShowButton(); }));
                break;
            case 3:
                playImage.sprite = button_Sprites[3];
                dialogText.text = string.Empty;

                _sequence = DOTween.Sequence()
                    .Append(dialogText.DOText(str, 1.5f,false).OnComplete(() => { ShowButton(); }));
                break;
            default:
                break;
        }


        // Incremented after the tween is set up, so the OnComplete callbacks see the new value.
        index++;

    }

    /// <summary>
    /// The default shows only continue, with the blue sprite on play; true shows play with the
    /// yellow sprite. The challenge button is hidden in both cases.
    /// </summary>
    private void ChangeButtonState(bool play = false)
    {
        if (play)
        {
            playButton.image.sprite = button_Yellow;
            playButton.gameObject.SetActive(true);
            continueButton.gameObject.SetActive(false);
            challengeButton.gameObject.SetActive(false);
        }
        else
        {
            playButton.image.sprite = button_Blue;
            playButton.gameObject.SetActive(false);
            continueButton.gameObject.SetActive(true);
            challengeButton.gameObject.SetActive(false);
        }
    }

    private void ShowButton()
    {
        ChangeButtonEvent(true);

        ShowButtonText();

        DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1, 0.3f);
    }

    private void ShowButtonText()
    {
        // Here index is one past the line just typed; for example, after the second line it is 2,
        // which gives a width of 800. At 4, the full-screen button goes away and play takes
        // continue's place.
        switch (index)
        {
            //第二句話
            case 1:
                ChangeContinueState(new Vector2(540, 180));
                break;
            //第三句話
            case 2:
                ChangeContinueState(new Vector2(800, 180));
                break;
            //第四句話
            case 3:
                ChangeContinueState(new Vector2(650, 180));
                break;
            //第五句話
            case 4:
                fullScreenBtn.gameObject.SetActive(false);
                ChangeButtonState(true);
                ChangePlayState(new Vector2(600, 180));
                break;
        }
    }

    private void ChangeContinueState(Vector2 buttonSize)
    {
        continueButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        // Index is at least 1 by now, so the sprite is the one for the line just shown.
        continueImage.sprite = button_Sprites[index - 1];
        continueImage.SetNativeSize();
    }

    private void ChangePlayState(Vector2 buttonSize)
    {
        // Play moves to continue's position, so the swap at the last line keeps the button in the
        // same spot.
        playButton.transform.position = continueButton.transform.position;
        playButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        playImage.sprite = button_Sprites[index - 1];
        playImage.SetNativeSize();
    }

    private void ChangeButtonEvent(bool bl_Canclick)
    {
        if (bl_Canclick)
        {
            // Toggles both the Button component and the image's raycast target, so a disabled
            // continue neither reacts nor blocks clicks.
            continueButton.GetComponent<Button>().enabled = true;
            continueButton.image.raycastTarget = true;
        }
        else
        {
            continueButton.GetComponent<Button>().enabled = false;
            continueButton.image.raycastTarget = false;
        }

    }
}
