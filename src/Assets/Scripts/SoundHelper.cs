/*
 * Plays the game's effects and switches its background music through AudioManager. Effect paths
 * are "Sound/" plus a SoundConstants name and play only while button sounds are on in GameOptions.
 * Each background start stops the other track first, so at most one plays, and starts only while
 * music is on.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds through AudioManager when the options allow it.
/// </summary>
public static class SoundHelper
{
    private static void Play(string name)
    {
        if (GameOptions.Instance.IsBtnSoundOn)
        {
            AudioManager.Instance.PlaySound("Sound/" + name);
        }
    }

    public static void Button() => Play(SoundConstants.BUTTON);

    public static void Collect() => Play(SoundConstants.DIAMANDCOLLECT);

    /// <summary>
    /// CORRECT is a format string, and passing 1 always selects the same variant.
    /// </summary>
    public static void CorrectWord() => Play(string.Format(SoundConstants.CORRECT, 1));

    public static void DialogAppear() => Play(SoundConstants.OPEN);

    public static void Illegal() => Play(SoundConstants.ERROR);

    public static void Shuffle() => Play(SoundConstants.SHUFFLE);

    public static void Win() => Play(SoundConstants.CLEAR);

    public static void StartWordBackground()
    {
        if (GameOptions.Instance.IsBgMusicOn)
        {
            AudioManager.Instance.StopMergeBackgroundMusic();
            AudioManager.Instance.PlayWordBackgroundMusic();
        }
    }

    public static void StartMergeBackground()
    {
        if (GameOptions.Instance.IsBgMusicOn)
        {
            AudioManager.Instance.StopWordBackgroundMusic();
            AudioManager.Instance.PlayMergeBackgroundMusic();
        }
    }

    /// <summary>
    /// Stops both tracks whatever the music option is.
    /// </summary>
    public static void StopBackgound()
    {
        AudioManager.Instance.StopWordBackgroundMusic();
        AudioManager.Instance.StopMergeBackgroundMusic();
    }
}
