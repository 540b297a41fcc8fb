using System;

/// <summary>
/// A career mode. Most complex part of the game.
/// </summary>
[System.Serializable]
public class CareerModel : AModeModel
{
    private CupModel currentCup;
    public CareerModel()
    {
    }
    
    public override void init()
    {
        // All cups are initialized; if several are active, the last active one becomes current.
        foreach (CupModel cup in GameManager.Instance.dummy.cups)
        {
            cup.init();
            if (cup.IsActive)
                CurrentCup = cup;
        }

    }

    

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            // Throws if no cup is active, since CurrentCup is then null.
            return CurrentCup.CurrentTrackComponent;
        }
    }

    public override int getTrackComponentSize()
    {
       return CurrentCup.getTrackComponentSize();
    }

    public override void checkScore()
    {
        // Career pays the race's SmallPoints directly instead of place-based prizes.
        LeaderboardManager.AddScore(this.RaceRules.Player.SmallPoints);
        GameManager.Instance.dummy.player.SmallPoints += this.RaceRules.Player.SmallPoints;
        CurrentTrack.IsUnlocked = true;
        CurrentCup.league.udpdateLeague(this.CurrentTrackComponent);
        // The cup advances on the next level load, not right away, so the results screen still
        // sees the finished track.
        GameManager.Instance.LevelLoadingEvent+=HandleLevelLoadingEvent;

        // Once the league has ended it logs the number of tracks in place of the current index.
        GA.API.Design.NewEvent(string.Format("Place Obtained In Cup {0} Level {1}", CurrentCup.GetCupIndex(), CurrentCup.league.isLeagueEnded() ? CurrentCup.league.TrackComponents.Count : CurrentCup.league.CurrentTrackIndex), RaceRules.Player.Stats.Place);
    }

    public override void quit()
    {
        CurrentTrack.IsUnlocked = true;
        // Leaving counts as a walkover on the current track, and the cup moves on at once.
        CurrentCup.league.walkover(CurrentTrackComponent);
        CurrentCup.continueCup();
        GameManager.Instance.loadMenu();
    }

    void HandleLevelLoadingEvent(object sender, EventArgs e)
    {
        GameManager.Instance.LevelLoadingEvent-=HandleLevelLoadingEvent;
        CurrentCup.continueCup();
    }

    public override void loadLevel()
    {

 
        // Enemies are always taken from the career model on singlePlayer, which may not be this
        // instance.
        GameManager.Instance.singlePlayer.Enemies = GameManager.Instance.singlePlayer.career.CurrentCup.enemies;
        GameManager.Instance.CurrentModel = this;
        GameManager.Instance.load();

    }

    public CupModel CurrentCup { get { return currentCup; } set { currentCup = value; } }

    /// <summary>
    /// Contains references for all cups.
    /// </summary>
    public CupModel[] Cups
    {
        get
        {
            return GameManager.Instance.dummy.cups;
        }
    }

    /// <summary>
    /// Returns true if its possible to play in residual cup track.
    /// </summary>
    /// <returns></returns>
    public bool isCurrentCupActive()
    {
        if (CurrentCup != null && CurrentCup.IsActive)
            return true;
        return false;
    }

    /// <summary>
    /// Starts a new cup. Make sure that you have deactivated the current one
    /// </summary>
    /// <param name="cup">Reference to teh cup you want to start</param>
    public void startCup(CupModel cup)
    {
        // Only the previous cup is deactivated; starting the new one is up to CupModel.startCup.
        if (CurrentCup != null)
            CurrentCup.IsActive = false;
        CurrentCup = cup;
        CurrentCup.startCup();
    }

    public bool buyCup(CupModel cup)
    {
        // Starts at 1: a cup can only be bought if the cup before it is unlocked, so the first cup
        // is never bought here.
        for (int i = 1; i < GameManager.Instance.dummy.cups.Length; i++)
        {
            if (cup == GameManager.Instance.dummy.cups[i] && GameManager.Instance.dummy.cups[i-1].IsUnlocked)
                   return GameManager.Instance.dummy.cups[i].buy();
        }
        return false;
    }
    /// <summary>
    /// Return a ai difficullty so levels in cup have right difficulty
    /// </summary>
    /// <returns>Ai speed, depends on diffcult level in career mode level</returns>
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        if (CurrentCup == null)
            return GameManager.Instance.singlePlayer.AiModifier;
        var aiSpeed= CurrentCup.GetAiSpeedModifier();
        if (aiSpeed.Override) { return aiSpeed; }
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
