/*
 * Serializable group of four sprites, one per button state.
 */
using UnityEngine;

[System.Serializable]
public class ButtonStateSprites {
    public Sprite NormalSprite;
    public Sprite HighlightedSprite;
    public Sprite PressedSprite;
    public Sprite DisabledSprite;
}
