using UnityEngine;

/// <summary>
/// Keeps the player's progress in the preferences of free iOS builds, written to disk at each
/// save: iOS may end the app without the chance to save on quit.
/// </summary>
public class AppleDataSaver : LocalDataSaver
{
    protected override void Saved()
    {
        PlayerPrefs.Save();
    }
}
