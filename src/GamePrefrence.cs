/*
 * Every method uses the PreKey member's name as the PlayerPrefs key, so renaming a member loses
 * any value saved under the old name.
 */
using UnityEngine;

/// <summary>
/// Preferences by PreKey over PlayerPrefs; a bool is kept as 0 or 1.
/// </summary>
public static class GamePrefrence
{
    public static bool GetBool(PreKey key, bool defaultValue)
    {
        // Any stored number other than 1 reads as false.
        return PlayerPrefs.GetInt(key.ToString(), defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(PreKey key, bool value)
    {
        PlayerPrefs.SetInt(key.ToString(), value ? 1 : 0);
    }

    public static int GetInt(PreKey key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key.ToString(), defaultValue);
    }

    public static void SetInt(PreKey key, int value)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    public static string GetString(PreKey key, string defaultValue)
    {
        return PlayerPrefs.GetString(key.ToString(), defaultValue);
    }

    public static void SetString(PreKey key, string value)
    {
        PlayerPrefs.SetString(key.ToString(), value);
    }
}
