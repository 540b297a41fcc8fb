using UnityEngine;

/// <summary>
/// Keeps the player's progress in the preferences of free iOS builds, written to disk at each
/// save: iOS may end the app without the chance to save on quit.
/// </summary>
public class AppleDataSaver : IDataSaver
{
    public bool loadBoolPropery(string key)
    {
        return PreferencesWrapper.loadBoolPropery(key);
    }

    public int loadIntPropery(string key)
    {
        return PreferencesWrapper.loadIntPropery(key);
    }

    public void savePropery(string key, bool value)
    {
        PreferencesWrapper.savePropery(key, value);
        PlayerPrefs.Save();
    }

    public void savePropery(string key, int value)
    {
        PreferencesWrapper.savePropery(key, value);
        PlayerPrefs.Save();
    }
}
