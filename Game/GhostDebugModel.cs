using System;

/// <summary>
/// Test mode that only adds a ghost: the race loads without downloading ghosts, so the player's
/// recorded run is the one uploaded. Position is the start position picked for it in the test menu.
/// </summary>
[Serializable]
public class GhostDebugModel : GhostModel
{
    /// <summary>
    /// Start positions to pick from, as in an online game.
    /// </summary>
    private const int Positions = 5;

    private int position;

    public int Position
    {
        get { return position; }
        set { position = ((value % Positions) + Positions) % Positions; }
    }

    public void nextPosition()
    {
        Position = position + 1;
    }

    public void prevPosition()
    {
        Position = position - 1;
    }

    public override void loadLevel()
    {
        if (!CurrentTrack.IsUnlocked)
            return;
        protocols.Clear();
        StartRace();
    }
}
