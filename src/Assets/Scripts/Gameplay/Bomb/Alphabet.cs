/*
 * Holds the letter sprites and matching sets of box background and guide sprites, reached through
 * a static Instance that is set in Awake and cleared in OnDestroy.
 */
using System;
using static Reg;
using UnityEngine;

public class Alphabet : MonoBehaviour
{
    //字母圖片
    [SerializeField]
    private Sprite[] alphabet;

    //字母底圖圖片
    [SerializeField]
    private Sprite[] LettrBg;

    //答案imag圖片引導
    [SerializeField]
    private Sprite[] Guide;

    public static Alphabet Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public LetterBgKinds GetGuideAndBgSprite(out Sprite guide,out Sprite boxBg)
    {
        // The index is drawn below the length of the shorter array, so the guide and background
        // sprites always share a slot; that index is also returned as a LetterBgKinds value.
        int maxCount = LettrBg.Length >= Guide.Length ? Guide.Length : LettrBg.Length;
        int index = new System.Random().Next(0, maxCount);

        guide = Guide[index];
        boxBg = LettrBg[index];

        return (LetterBgKinds)Enum.ToObject(typeof(LetterBgKinds), index);

    }

    public Sprite GetLetterSprite(char letter)
    {
        // Indexes by offset from 'A', so 'C' reads element 2.
        return alphabet[letter - 'A'];
    }
}
