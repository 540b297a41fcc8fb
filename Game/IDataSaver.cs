/// <summary>
/// Where the player's progress is kept: the local preferences, the Apple saver of free iOS builds
/// or the game server. A key that was never saved loads as false or 0.
/// </summary>
public interface IDataSaver
{
    bool loadBoolPropery(string key);
    int loadIntPropery(string key);
    void savePropery(string key, bool value);
    void savePropery(string key, int value);
}
