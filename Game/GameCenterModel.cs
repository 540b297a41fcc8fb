using System;
using System.Collections;

/// <summary>
/// Game mode for invite-based matches set up through Game Center (iOS), then raced over the game
/// server's multiplayer game as GooglePlayModel's are. No Game Center player is signed in here, so a
/// search is cancelled at once.
/// </summary>
public class GameCenterModel : GooglePlayModel
{
    /// <summary>
    /// Whether a Game Center player is signed in: there is no Game Center on this platform.
    /// </summary>
    public bool PlayerAuthenticated
    {
        get { return false; }
    }

    /// <summary>
    /// The signed-in player's alias, empty when none is.
    /// </summary>
    public string GetGameCenterAlias()
    {
        return string.Empty;
    }

    /// <summary>
    /// Matchmaking needs a signed-in Game Center player; without one the search is cancelled.
    /// </summary>
    public new IEnumerator FindGame(int track)
    {
        OnFindGameCanceled(EventArgs.Empty);
        yield break;
    }
}
