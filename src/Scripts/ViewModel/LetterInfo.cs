/*
 * Serializable letter tile holding its character, index and colour state; Create defaults the
 * state to None.
 */
using System;


[Serializable]
public class LetterInfo {
    public char       Letter;
    public int        Index;
    public ColorState state;

    public static LetterInfo Create(char letter, int index, ColorState state = ColorState.None) {
        return new LetterInfo {
            Letter = letter,
            Index  = index,
            state  = state
        };
    }
}
