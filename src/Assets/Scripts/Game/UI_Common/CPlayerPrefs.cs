/*
 * Wraps Unity PlayerPrefs with typed getters that return the caller's default when a key is
 * missing. Bools are stored as 0 or 1 ints and DateTimes as strings. It also holds game-specific
 * helpers for the first-play flag, a hint-or-bomb usage counter and interstitial ad timing. Writes
 * reach disk only on Save, which SetFirstTimePlay and RecordInterstialShowTime call themselves,
 * while the other setters leave it to the caller.
 */
using UnityEngine;
using System;

public static class CPlayerPrefs
{
    #region CommonPrefs
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        // The HasKey check lets the caller's default apply instead of PlayerPrefs' own.
        return HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string defaultValue = null)
    {
        return HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Falls back to defaultValue, or the current time without one, both when the key is missing
    /// and when the stored text does not parse.
    /// </summary>
    public static DateTime GetDateTime(string key, DateTime? defaultValue = null)
    {
        DateTime dateTime;
        if (HasKey(key))
        {
            var valueStr = PlayerPrefs.GetString(key);
            if (!DateTime.TryParse(valueStr, out dateTime))
            {
                dateTime = defaultValue.HasValue ? defaultValue.Value : DateTime.Now;
            }
        }
        else
        {
            dateTime = defaultValue.HasValue ? defaultValue.Value : DateTime.Now;
        }
        return dateTime;
    }

    public static void SetDateTime(string key, DateTime? dateTime)
    {
        // Null removes the key, so a later GetDateTime returns its default.
        if (!dateTime.HasValue)
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            // Written with the current culture's default format, which TryParse in GetDateTime
            // reads back.
            PlayerPrefs.SetString(key, dateTime.Value.ToString());
        }
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Only a stored 1 reads as true; any other int reads false.
        return HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
    #endregion

    #region Guide
    //is first time play game
    public static bool IsFirstTimePlay()
    {
        // A missing key counts as first play.
        return GetBool("is_first_play", true);
    }

    public static void SetFirstTimePlay(bool isFirstTime)
    {
        SetBool("is_first_play", isFirstTime);
        PlayerPrefs.Save();
    }

    //Log 使用了hint或者使用小炸弹
    public static void RecordUseHintOrBomb()
    {
        // The incremented count is not saved to disk here.
        int count = GetInt("use_hint_and_bomd_count", 0);
        SetInt("use_hint_and_bomd_count", count + 1);
    }
    #endregion 

    #region Interstial Ad
    public static void RecordInterstialShowTime()
    {
        SetInt("last_show_interstial_time", TimeUtil.GetCurentUnixTimeStamp());
        PlayerPrefs.Save();
    }

    public static bool IsOverInterstialInterval()
    {
        var last = GetInt("last_show_interstial_time", 0);
        // Seconds since the last recorded show must exceed the configured interval. Example: last
        // 1000, now 1100, interval 60 gives true. Never shown means last is 0, so it is true.
        return TimeUtil.GetCurentUnixTimeStamp() - last > ConfigController.GetInterstialInterval();
    }
    #endregion
}
