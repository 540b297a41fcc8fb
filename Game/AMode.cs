using System;

/// <summary>
/// Base of the game modes (single player, multiplayer). init sets up the mode's models and picks
/// the saver that its progress goes through.
/// </summary>
[Serializable]
public abstract class AMode
{
    public IDataSaver saver;

    public abstract void init();
}
