/*
 * Unity-serializable wrapper that holds one public array of ButtonStateSprites.
 */
using UnityEngine;
using System;

[Serializable]
public class LetterBgSpritesKinds
{
    public ButtonStateSprites[] stateBgSprites;
}
