/*
 * Wraps the PreviewLabs PlayerPrefs store behind one static API, with encryption switched on by
 * the static constructor before any member runs. Most methods pass straight through. Integer lists
 * are the one added format, stored as a comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PreviewLabs;

public static class KVStorage
{
    static KVStorage()
    {
        PlayerPrefs.EnableEncryption(true);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Removes the whole backing file rather than deleting keys one by one.
    /// </summary>
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteFile();
    }

    public static void Flush()
    {
        PlayerPrefs.Flush();
    }

    public static void SetIntList(string key, List<int> numbers)
    {
        // A null or empty list deletes the key instead of storing an empty string, so GetIntList
        // later returns null for it. For example, [3, 1, 4] is stored as "3,1,4".
        if (numbers == null || numbers.Count == 0)
        {
            PlayerPrefs.DeleteKey(key);
            return;
        }
        string value = string.Join(",", numbers);
        PlayerPrefs.SetString(key, value);
    }

    public static List<int> GetIntList(string key)
    {
        // A missing key yields null, not an empty list.
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }
        // Each comma-separated piece goes through int.Parse, so any non-numeric piece throws
        // FormatException.
        return (from s in PlayerPrefs.GetString(key).Split(',')
                select int.Parse(s)).ToList();
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetBool(key, value);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetBool(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue = null)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }
}
