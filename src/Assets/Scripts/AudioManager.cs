/*
 * Plays sound effects and two background music tracks through AudioSources assigned in the
 * Inspector. Effects are loaded from Resources by path and played one-shot on a single shared
 * source. Muting works globally through AudioListener.volume, so it silences music and effects
 * alike.
 */
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager> 
{
    [SerializeField]
    private AudioSource soundEffect;
    [SerializeField]
    private AudioSource wordBgmAudioSource;
    [SerializeField]
    private AudioSource mergeBgmAudioSource;
    /// <summary>
    /// Holds only the "Sound/Spin" clip, loaded on its first request and reused afterwards; every
    /// other path is loaded from Resources on each call.
    /// </summary>
    private AudioClip clipLasttime;

    public void PlaySound(string path)
    {
        PlaySound(path, 1.0f);
    }

    public void PlaySound(string path, float volume)
    {
        AudioClip dest = null;
        if ("Sound/Spin".Equals(path))
        {
            if(clipLasttime == null)
            {
                clipLasttime = Resources.Load<AudioClip>(path);
            }
            dest = clipLasttime;
        }
        else
        {
            dest = Resources.Load<AudioClip>(path);
        }

        // Volume is set on the shared source, so it stays at this value for later
        // PlaySound(AudioClip) calls that do not set it.
        soundEffect.volume = volume;
        PlaySound(dest);
    }

    public void PlaySound(AudioClip clip)
    {
        soundEffect.PlayOneShot(clip);
    }

    public void StopSound()
    {
        soundEffect.Stop();
    }

    public void PauseSound()
    {
        soundEffect.Pause();
    }

    public void ResumeSound()
    {
        soundEffect.UnPause();
    }

    /// <summary>
    /// Turn on or off the sound effect in game 
    /// </summary>
    public void MuteSound(bool muted)
    {
        if (muted)
        {
            // Zeroing the listener silences all audio, including both background sources, not only
            // sound effects.
            AudioListener.volume = 0f;
        }
        else
        {
            AudioListener.volume = 1f;
        }
    }

    public void PlayWordBackgroundMusic() 
    {
        // The isPlaying check keeps a repeat call from restarting the track from the beginning,
        // and an unassigned source is skipped instead of throwing.
        if(wordBgmAudioSource != null && !wordBgmAudioSource.isPlaying)
            wordBgmAudioSource.Play();
    }

    public void StopWordBackgroundMusic() 
    {
        if(wordBgmAudioSource != null && wordBgmAudioSource.isPlaying)
            wordBgmAudioSource.Stop();
    }

    public void PlayMergeBackgroundMusic() 
    {
        if(mergeBgmAudioSource != null && !mergeBgmAudioSource.isPlaying)
            mergeBgmAudioSource.Play();
    }

    public void StopMergeBackgroundMusic() 
    {
        if(mergeBgmAudioSource != null && mergeBgmAudioSource.isPlaying)
            mergeBgmAudioSource.Stop();
    }

}
