/*
 * Static wrapper over Unity's PlayerPrefs that returns a caller-supplied default when a key is
 * absent, and adds bool and DateTime storage on top of the int and string slots. Bools are stored
 * as the ints 1 and 0, and DateTimes as their ToString text, so each getter must read the same
 * slot type its setter wrote. Writes go to PlayerPrefs and are flushed to disk by Save or by Unity
 * itself.
 */
using UnityEngine;
using System;

/// <summary>
/// 存储上
/// </summary>
public static class CPlayerPrefs 
{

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
        if (!HasKey(key))
        {
            return defaultValue;
        }
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        if (!HasKey(key))
        {
            return defaultValue;
        }
        return PlayerPrefs.GetFloat(key);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string defaultValue = null)
    {
        if (!HasKey(key))
        {
            return defaultValue;
        }
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Falls back to the default, or to DateTime.Now when no default is given, both when the key is
    /// missing and when the stored text does not parse. TryParse and the ToString in SetDateTime
    /// both use the current culture.
    /// </summary>
    public static DateTime GetDateTime(string key, DateTime? defaultValue = null)
    {
        DateTime dateTime;
        if (HasKey(key))
        {
            if (!DateTime.TryParse(
                    PlayerPrefs.GetString(key)
                    , out dateTime)
               )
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
        // A null time deletes the key, so a later GetDateTime returns its fallback.
        if (!dateTime.HasValue)
        {
            PlayerPrefs.DeleteKey(key);
            return;
        }
        PlayerPrefs.SetString(key, dateTime.Value.ToString());
    }


    public static bool GetBool(string key, bool defaultValue = false)
    {
        if (!HasKey(key))
        {
            return defaultValue;
        }
        // Any stored int other than 1 reads as false.
        return 1 == PlayerPrefs.GetInt(key);
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static void Save()
	{
		PlayerPrefs.Save();
	}

}
