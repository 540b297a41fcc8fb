/// <summary>
/// Keeps the player's progress in the local preferences.
/// </summary>
public class LocalDataSaver : IDataSaver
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
        Saved();
    }

    public void savePropery(string key, int value)
    {
        PreferencesWrapper.savePropery(key, value);
        Saved();
    }

    /// <summary>
    /// Called after each save.
    /// </summary>
    protected virtual void Saved()
    {
    }
}
