/*
 * Shows one letter slot as a clickable button, with the letter drawn as text and background
 * sprites chosen by the letter's color state. SetLetter stores the LetterInfo, disposes any tip
 * left from the previous letter, updates the background and then the text. ShowTip and Dispose
 * share the single tip field. SetSize changes only the cell size and lets the text layout follow
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LetterTextCell : MonoBehaviour, ILetterCell {
    [SerializeField]
    protected RectTransform myTransform;
    public RectTransform MyTransform {
        get { return myTransform; }
    }

    public LetterInfo LetterInfo { get; protected set; }

    public int LetterIndex { get; set; }

    [SerializeField]
    protected Button clickButton;
    [SerializeField]
    protected Image bgImage;
    [SerializeField]
    protected Text letterText;
    [SerializeField]
    protected ButtonStateSprites[] stateBgSprites;

    [SerializeField]
    protected LetterCellTip tipPrefab;
    private LetterCellTip tip;

    /// <summary>
    /// Removes listeners set up in the prefab, so only handlers added through RegisterListener run.
    /// </summary>
    void Awake () {
        clickButton.onClick.RemoveAllListeners ();
    }

    public void SetSize (Vector2 size) {
        this.MyTransform.sizeDelta = size;
    }

    public void SetClickable (bool clickable) {
        this.clickButton.interactable = clickable;
    }

    public void RegisterListener (UnityAction action) {
        clickButton.onClick.AddListener (action);
    }

    public void UnregisterListener (UnityAction action) {
        clickButton.onClick.RemoveListener (action);
    }

    /// <summary>
    /// Leaves the current color unchanged when the string does not parse as an HTML color.
    /// </summary>
    public void SetLetterColor (string htmlColor) {
        Color color;

        if (ColorUtility.TryParseHtmlString (htmlColor, out color)) {
            letterText.color = color;
        }
    }

    public void SetLetter (LetterInfo info, bool isReset = false) {
        this.LetterInfo = info;

        if (null != tip) {
            tip.Dispose ();
            tip = null;
        }

        UpdateBackground ();

        if (this.LetterInfo != null) {
            letterText.text = this.LetterInfo.Letter.ToString ();
            letterText.gameObject.SetActive (true);
        }

    }

    /// <summary>
    /// Maps states to sprites: index 0 for no letter, GRAY or None, 1 for BLUE and 2 for YELLOW.
    /// When a letter is present, the background alpha is reset to fully opaque.
    /// </summary>
    private void UpdateBackground () {
        if (this.LetterInfo == null) {
            letterText.gameObject.SetActive (false);
            bgImage.gameObject.SetActive (true);
            ChangeButtonState (stateBgSprites[0]);
        } else {
            UnityUtil.SetAlpha (bgImage, 1.0f);

            switch (this.LetterInfo.state) {
                case ColorState.GRAY:
                    letterText.gameObject.SetActive (true);
                    bgImage.gameObject.SetActive (true);
                    ChangeButtonState (stateBgSprites[0]);
                    break;
                case ColorState.BLUE:
                    letterText.gameObject.SetActive (true);
                    bgImage.gameObject.SetActive (true);
                    ChangeButtonState (stateBgSprites[1]);
                    break;
                case ColorState.YELLOW:
                    letterText.gameObject.SetActive (true);
                    bgImage.gameObject.SetActive (true);
                    ChangeButtonState (stateBgSprites[2]);
                    break;
                // HINT keeps whatever button sprites were set before and only hides the
                // background.
                case ColorState.HINT:
                    letterText.gameObject.SetActive (true);
                    bgImage.gameObject.SetActive (false);
                    break;
                case ColorState.None:
                    letterText.gameObject.SetActive (false);
                    bgImage.gameObject.SetActive (true);
                    ChangeButtonState (stateBgSprites[0]);
                    break;
            }
        }
    }

    private void ChangeButtonState (ButtonStateSprites sprites) {
        this.bgImage.sprite = sprites.NormalSprite;
        this.clickButton.spriteState = new SpriteState () {
            highlightedSprite = sprites.HighlightedSprite,
            pressedSprite = sprites.PressedSprite,
            disabledSprite = sprites.DisabledSprite,
        };
    }

    /// <summary>
    /// Places the tip at the tip height plus half the cell height minus 50, for example 60 + 60 -
    /// 50 = 70 for a 60-high tip on a 120-high cell. LetterInfo must be set first.
    /// </summary>
    public void ShowTip () {
        if (null == tip) {
            tip = UnityEngine.Object.Instantiate (tipPrefab);
            tip.MyTransform.SetParent (this.MyTransform, false);
            tip.MyTransform.anchoredPosition = new Vector2 (0, tip.MyTransform.sizeDelta.y + MyTransform.sizeDelta.y * 0.5f - 50);
            tip.SetState (LetterInfo.state);
        }
    }

    /// <summary>
    /// Deactivates before Destroy so the cell disappears at once, because destruction only
    /// completes at the end of the frame.
    /// </summary>
    public void Dispose () {
        clickButton.onClick.RemoveAllListeners ();
        if (null != tip) {
            tip.Dispose ();
            tip = null;
        }

        gameObject.SetActive (false);
        Object.Destroy (gameObject);
    }
}
