using System;
using System.Collections.Generic;

/// <summary>
/// Base class for all modes. Responsible for control current track, rules, etc.
/// </summary>
[Serializable]
public abstract class AModeModel
{
    protected int currentTrack;
    public float DontFireTime = 5f;
    public float WaitAfterFinish = 3f;
    public bool bonusGiven = false;
    protected List<int> choosenIdx=new List<int>();

    public int CurentTrackIndex
    {
        get
        {
            return currentTrack;
        }
        set
        {
            // Wraps the index into range, e.g. with 5 tracks setting 7 gives 2; a negative value
            // stays negative.
            currentTrack = value % this.getTrackComponentSize();
        }
    }

    public abstract ATrackComponent CurrentTrackComponent { get; }

    /// <summary>
    /// Gets the soft prize for particular place in this mode.
    /// </summary>
    /// <param name="place">The player's place. Max 4,min 1</param>
    /// <returns>Amount of small coins player should obtain</returns>
    public virtual int getRaceSoftPrize(int place)
    {
        return RaceRules.Player.SmallPoints;
    }

    /// <summary>
    /// Gets the hard prize for particular place in this mode.
    /// </summary>
    /// <param name="place">The player's place. Max 4,min 1</param>
    /// <returns>Amount of diamonds player should obtain</returns>
    public virtual int getRaceHardPrize(int place)
    {
        return 0;
    }
    /// <summary>
    /// Initializion of the mode
    /// </summary>
    public abstract void init();

    /// <summary>
    /// Suggest to user to load next track.
    /// </summary>
    public virtual void nextTrack()
    {
        // Wraps forward, so with 4 tracks index 3 goes to 0.
        currentTrack = (currentTrack + 1) % (getTrackComponentSize());
    }

    /// <summary>
    /// Suggest to user to load previous track.
    /// </summary>
    public virtual void prevTrack()
    {
        currentTrack--;
        // Wraps backward, so index 0 goes to the last track.
        if (currentTrack < 0)
            currentTrack = getTrackComponentSize() - 1;
    }

    public virtual Track CurrentTrack
    {
        get
        {
            return GameManager.Instance.tracks[CurrentTrackComponent.trackIndex];
        }
    }

    /// <summary>
    /// a reference to the current race rules
    /// </summary>
    public ARace RaceRules
    {
        get
        {
            return CurrentTrackComponent.RaceRules;
        }
    }

    /// <summary>
    /// Submits the score to the leaderboard and gives the player the prizes for the obtained place.
    /// </summary>
    public virtual void checkScore()
    {
        // Submits the race's SmallPoints before the place prizes are added, so the prizes never
        // reach the leaderboard.
        LeaderboardManager.AddScore(this.RaceRules.Player.SmallPoints);
        int place=this.RaceRules.Player.Stats.Place;
        int hp=getRaceHardPrize(place);
        int sp=getRaceSoftPrize(place);
        GameManager.Instance.dummy.player.SmallPoints += sp;
        GameManager.Instance.dummy.player.BigPoints += hp;
        this.CurrentTrackComponent.checkScore();
    }

    /// <summary>
    /// Close current mode and load menu.
    /// </summary>
    public virtual void quit()
    {
        GameManager.Instance.loadMenu();
    }

    /// <summary>
    /// Loads particular level.
    /// </summary>
    public virtual void loadLevel()
    {
        // A locked track makes this a no-op: enemies, the current model and the scene stay as they
        // were.
        if (CurrentTrack.IsUnlocked)
        {
            GameManager.Instance.singlePlayer.RestoreEnemies();
            GameManager.Instance.CurrentModel = this;
            GameManager.Instance.load();
        }
    }
    public void SetBestPlace(int place)
    {
        // Lower is better, so only a smaller place number replaces BestRank.
        if (GameManager.Instance.dummy.player.BestRank > place)
            GameManager.Instance.dummy.player.BestRank = place;
    }
    /// <summary>
    /// Returns a random variant of a loaded ai profile, but don't get the duplicates to this route
    /// </summary>
    /// <returns>an ai bot</returns>
    protected int GetRandomEnemyIndex()
    {
        int enemyIndex = UnityEngine.Random.Range(0, GameManager.Instance.singlePlayer.Enemies.Length);
        // Retries at most 30 times, so once every enemy is taken a duplicate index is still
        // returned and recorded.
        for (int j = 0; j < 30; j++)
        {
            if (!choosenIdx.Contains(enemyIndex))
            {
                break;
            }
            enemyIndex = UnityEngine.Random.Range(0, GameManager.Instance.singlePlayer.Enemies.Length);
        }
        // Recorded even when it is a duplicate; callers clear choosenIdx before drawing a new set.
        choosenIdx.Add(enemyIndex);
        return enemyIndex;
    }

    public abstract int getTrackComponentSize();
    public abstract SingleplayerMode.AiSpeedModifier GetAiSpeedModifier();
}
