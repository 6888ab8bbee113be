/*
 * Shows one letter slot as a clickable button whose letter is a sprite and whose background
 * sprites follow the letter's color state. Awake records the starting size and letter scale so
 * SetSize can rescale the letter in proportion. SetLetter stores the LetterInfo, removes any tip,
 * then picks the background and letter sprites. ShowTip and Dispose share the same tip field, so a
 * tip lasts until the next SetLetter or Dispose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LetterImageCell : MonoBehaviour, ILetterCell {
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
    protected Image letterImage;
    [SerializeField]
    protected ButtonStateSprites[] stateBgSprites;

    [SerializeField]
    protected LetterCellTip tipPrefab;
    private LetterCellTip tip;

    private Vector2 originalSize;
    private Vector3 letterOriginalScale;

    /// <summary>
    /// Clears listeners set up in the prefab and captures the baseline size and scale. SetSize
    /// divides by originalSize, so this must have run first.
    /// </summary>
    void Awake () {
        clickButton.onClick.RemoveAllListeners();
        originalSize = this.MyTransform.sizeDelta;
        letterOriginalScale = letterImage.rectTransform.localScale;
    }

    public void SetSize (Vector2 size) {
        this.MyTransform.sizeDelta = size;
        // Scales the letter by the same ratio as the cell and keeps z: an original size of 100x100
        // resized to 50x80 turns a scale of 1 into 0.5 by 0.8.
        letterImage.rectTransform.localScale = new Vector3 (letterOriginalScale.x * size.x / originalSize.x,
            letterOriginalScale.y * size.y / originalSize.y, letterOriginalScale.z);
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

    public void SetLetterColor (string htmlColor) {
        UnityUtil.SetColor (letterImage, htmlColor);
    }

    /// <summary>
    /// Forwards with isPreview false, so in normal play BLUE gets the same background as YELLOW.
    /// </summary>
    public void SetLetter (LetterInfo info) {
        SetLetter (info, false);
    }

    public void SetLetter (LetterInfo info, bool isPreview = false) {
        this.LetterInfo = info;

        // The old tip showed the previous letter's state, so it is removed whenever the letter
        // changes.
        if (null != tip) {
            tip.Dispose ();
            tip = null;
        }

        UpdateBackground (isPreview);

        if (this.LetterInfo != null && Alphabet.Instance != null) {
            letterImage.sprite = Alphabet.Instance.GetLetterSprite (this.LetterInfo.Letter);
            letterImage.gameObject.SetActive (true);
        }

    }

    /// <summary>
    /// Picks background sprites by state: 0 for no letter or None, 1 for BLUE in preview, 2 for
    /// YELLOW or non-preview BLUE, 3 for GRAY, 4 for HINT. stateBgSprites therefore needs at least
    /// five entries.
    /// </summary>
    private void UpdateBackground (bool isPreview = false) {
        if (this.LetterInfo == null) {
            letterImage.gameObject.SetActive (false);
            bgImage.gameObject.SetActive (true);
            ChangeButtonState (stateBgSprites[0]);
        } else {
            switch (this.LetterInfo.state) {
                case ColorState.GRAY:
                    letterImage.gameObject.SetActive (true);
                    bgImage.gameObject.SetActive (true);
                    ChangeButtonState (stateBgSprites[3]);
                    break;
                case ColorState.BLUE:
                case ColorState.YELLOW:
                    letterImage.gameObject.SetActive (true);
                    bgImage.gameObject.SetActive (true);
                    
                    if (isPreview && this.LetterInfo.state == ColorState.BLUE)
                    {
                        ChangeButtonState(stateBgSprites[1]);
                    }
                    else
                    {
                        ChangeButtonState(stateBgSprites[2]);
                    }
                    break;
                case ColorState.HINT:
                    letterImage.gameObject.SetActive (true);
                    ChangeButtonState (stateBgSprites[4]);
                    bgImage.gameObject.SetActive (false);
                    break;
                case ColorState.None:
                    letterImage.gameObject.SetActive (false);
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
    /// Creates the tip only once. It is parented without keeping its world position and placed 10
    /// below the cell height, for example at y 110 for a cell 120 high. LetterInfo must be set
    /// first.
    /// </summary>
    public void ShowTip () {
        if (null == tip) {
            tip = UnityEngine.Object.Instantiate (tipPrefab);
            tip.MyTransform.SetParent (this.MyTransform, false);
            tip.MyTransform.anchoredPosition = new Vector2 (0, MyTransform.sizeDelta.y - 10);
            tip.SetState (LetterInfo.state);
        }
    }

    /// <summary>
    /// Deactivating first hides the cell at once, since Object.Destroy only removes the object at
    /// the end of the frame.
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
