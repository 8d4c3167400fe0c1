/*
 * Reads and writes Unity PlayerPrefs values, keeping a separate set of keys for each player. When
 * PlayerPrefsBridge has a non-zero PlayerIdx, every key is prefixed with that index before the
 * PlayerPrefs call. The setters write and save only when the stored value differs.
 */
using UnityEngine;

public sealed class PlayerPrefsData
{
    public PlayerPrefsData()
    {
    }

    public static void TryAndSetIntValue(string key, int value)
    {
        // Prefix example: with PlayerIdx 5 and key "vol", the stored key becomes "5_vol". With no
        // bridge instance or an index of 0, the plain key is used, so those values are shared.
        if (PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.PlayerIdx != 0)
        {
            key = PlayerPrefsBridge.Instance.PlayerIdx + "_" + key;
        }
        // A missing key reads as 0. Setting 0 on a key that was never written therefore stores
        // nothing.
        int checkvalue = PlayerPrefs.GetInt(key);
        if (checkvalue != value)
        {
            PlayerPrefs.SetInt(key, value);
            // Saving straight after each changed write flushes every individual change to disk.
            PlayerPrefs.Save();
        }
    }

    public static void TryAndSetStringValue(string key, string value)
    {
        if (PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.PlayerIdx != 0)
        {
            key = PlayerPrefsBridge.Instance.PlayerIdx + "_" + key;
        }
        string checkvalue = PlayerPrefs.GetString(key);
        if (checkvalue != value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }

    public static void TryAndSetFloatValue(string key, float value)
    {
        if (PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.PlayerIdx != 0)
        {
            key = PlayerPrefsBridge.Instance.PlayerIdx + "_" + key;
        }
        float checkvalue = PlayerPrefs.GetFloat(key);
        if (checkvalue != value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Getters return PlayerPrefs defaults for missing keys: 0, an empty string or 0f.
    /// </summary>
    public static int TryAndGetIntValue(string key)
    {
        if (PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.PlayerIdx != 0)
        {
            key = PlayerPrefsBridge.Instance.PlayerIdx + "_" + key;
        }
        return PlayerPrefs.GetInt(key);
    }

    public static string TryAndGetStringValue(string key)
    {
        if (PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.PlayerIdx != 0)
        {
            key = PlayerPrefsBridge.Instance.PlayerIdx + "_" + key;
        }
        return PlayerPrefs.GetString(key);
    }

    public static float TryAndGetFloatValue(string key)
    {
        if (PlayerPrefsBridge.Instance != null && PlayerPrefsBridge.Instance.PlayerIdx != 0)
        {
            key = PlayerPrefsBridge.Instance.PlayerIdx + "_" + key;
        }
        return PlayerPrefs.GetFloat(key);
    }
}
