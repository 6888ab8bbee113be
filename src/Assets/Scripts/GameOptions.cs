/*
 * Holds user settings for background music, button sounds and notifications in a singleton created
 * on first access. The two sound flags are read from CPlayerPrefs at construction and written
 * back, with Save, only when a setter changes them. The notification flag is read from and written
 * to the platform layer instead.
 */
using UnityEngine;

public class GameOptions
{

    private static GameOptions instance = null;
    //bg music on or off
    private bool _isBgMusicOn;
    private bool _isBtnSoundOn;
    private bool isNotificationOn;

    private GameOptions()
    {  
		// Saved settings are stored under "options_bg_muisc_on" exactly as spelled here; the key
		// must stay the same in both places, or stored preferences are no longer found.
		_isBgMusicOn = CPlayerPrefs.GetBool("options_bg_muisc_on", true);
        _isBtnSoundOn = CPlayerPrefs.GetBool("options_button_sound_on", true);

        isNotificationOn = Reg.PlatformAPI.IsNotificationOn();
    }

    public static GameOptions Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameOptions();
            }
            return instance;
        }
    }

    public bool IsBgMusicOn
    {
        get { 
            return _isBgMusicOn; 
        }
        set
        {
            if(_isBgMusicOn != value)
            {
                _isBgMusicOn = value;
                CPlayerPrefs.SetBool("options_bg_muisc_on", _isBgMusicOn);
                CPlayerPrefs.Save();
            }
        }
    }

    public bool IsBtnSoundOn
    {
        get
        {
            return _isBtnSoundOn;
        }
        set
        {
            if (_isBtnSoundOn != value)
            {
                _isBtnSoundOn = value;
                CPlayerPrefs.SetBool("options_button_sound_on", _isBtnSoundOn);
                CPlayerPrefs.Save();
            }
        }
    }

    public void ToggleSound()
    { 
        // Each flag is flipped on its own, so if one was on and the other off they stay mismatched
        // after the toggle.
        this.IsBgMusicOn = !this._isBgMusicOn;
        this.IsBtnSoundOn = !this._isBtnSoundOn;
    }

    public bool IsNotificationOn
    {
        get 
        {
            return isNotificationOn;
        }
        set 
        {
            // Only a real change reaches the platform call; setting the same value again does
            // nothing.
            if (isNotificationOn != value) 
            {
                isNotificationOn = value;
                Reg.PlatformAPI.SetIsNotificationOn(isNotificationOn);
            }
        }
    }
}
