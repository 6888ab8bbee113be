/*
 * String names of sound clips and music tracks, kept as constants so callers share one spelling
 * instead of repeating literals. Two entries, CORRECT and COUNT_DOWN, contain a {0} placeholder.
 * They must go through string.Format with an index or number before use as a clip name.
 */
using UnityEngine;

public class SoundConstants
{
    public const string DEFAULT_BGM = "MainBG";
    public const string ISLAND_2_BGM = "SummerTropicalIsland2";
    public const string ISLAND_3_BGM = "SummerTropicalIsland3";
    public const string BUTTON = "Button";
    public const string HINT = "Hint";
    public const string SHUFFLE = "Shuffle";
    public const string EXTRA_WORD = "ExtraWord";
    public const string LINK = "link";
    /// <summary>
    /// Not a usable name by itself: fill {0} with string.Format first.
    /// </summary>
    public const string CORRECT = "score_collect_{0}";
    public const string ERROR = "Error";
    public const string CLEAR = "Clear";
    public const string OPEN = "Open";
    public const string CLOSE = "Close";
    public const string DIAMANDCOLLECT = "DiamandCollect";
    public const string TRANSITION_IN = "TransitionIn";
    public const string TRANSITION_OUT = "TransitionOut";
    /// <summary>
    /// Also a format pattern: the {0} slot takes a value supplied by the caller.
    /// </summary>
    public const string COUNT_DOWN = "count_down_{0}";
    public const string HANGMAN_DIAMOND = "HangmanDiamond";

    public const string WHACKED = "whacked";
    public const string MOLE_LAUGH = "MoleLaugh";
    public const string HAMMER_MISS = "HammerMiss";
    public const string HAMMER_ERROR = "HammerError";
    public const string HAMMER_NAIL = "HammerNail";
}
