/*
 * Each load passes its default straight to PlayerPrefs, so a key that was never saved returns the
 * default and nothing is written. Each save sets the value in PlayerPrefs and does not call
 * PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// The preferences (PlayerPrefs) with a default for keys that were never saved. A bool is kept
/// as the int 1 or 0.
/// </summary>
public static class PreferencesWrapper
{
    public static bool loadBoolPropery(string key, bool defaultValue = false)
    {
        // Any nonzero stored int reads as true, so a stored 2 also gives true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static int loadIntPropery(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static float loadFloatPropery(string key, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static string loadStringPropery(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void savePropery(string key, bool value)
    {
        // Storing 1 or 0 lets loadBoolPropery read the value back.
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static void savePropery(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void savePropery(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void savePropery(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
