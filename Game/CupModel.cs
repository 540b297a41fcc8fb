using System;
using System.Linq;

/// <summary>
/// One cup of the career: a league of races (CupLeague) and, for the two best of the league, a
/// versus race. Winning the versus finishes the cup: it pays the prize, keeps the best stars and
/// unlocks the next cup. Unlock, activity and results are saved under cupName.
/// </summary>
[Serializable]
public class CupModel : AModeModel
{
    /// <summary>
    /// The difficulty of the league's races on one deploy type.
    /// </summary>
    [Serializable]
    public class CupDifficultyLevel
    {
        public GameType DifficultyForType;
        public DifficultLevel DifficultyLevel;
    }

    public string cupName;
    public CupLeague league;
    public VersusTrackComponent versus;
    public RacerProfile[] enemies;

    public DifficultLevel diffLevel;
    public CupDifficultyLevel[] DifficultyLevelsForGameType;
    public SingleplayerMode.AiSpeedModifierWithFallback VersusAiSpeedModifier;

    /// <summary>
    /// The price of unlocking the cup, and the prize for winning it.
    /// </summary>
    public int hardPrice;
    public int softPrice;
    public int hardPrize;
    public int softPrize;

    /// <summary>
    /// Unlocked from the start (the first cup); the others unlock by winning the cup before them
    /// or by buying.
    /// </summary>
    public bool isUnlocked;

    /// <summary>
    /// From this many failed leagues on, the player gets a tip for better results.
    /// </summary>
    public int RepeatedFailures = 3;

    private bool _isUnlocked;
    private bool _isActive;
    private bool _wasFinished;
    private int _cupStars;
    private int _timesLeagueWasFailed;

    /// <summary>
    /// Call once: CupLeague.init may run only once per instance.
    /// </summary>
    public override void init()
    {
        league.init(cupName, DifficultyLevel, this);
        versus.init(cupName);

        _isUnlocked = isUnlocked || PreferencesWrapper.loadBoolPropery(cupName + "isUnlocked");
        _isActive = PreferencesWrapper.loadBoolPropery(cupName + "isActive");
        _wasFinished = PreferencesWrapper.loadBoolPropery(cupName + "wasFinished");
        _cupStars = PreferencesWrapper.loadIntPropery(cupName + "cupStars");
        _timesLeagueWasFailed = PreferencesWrapper.loadIntPropery(cupName + "timesLeagueWasFailed");
    }

    /// <summary>
    /// An entry for the deploy type overrides diffLevel, and the first match wins.
    /// </summary>
    private DifficultLevel DifficultyLevel
    {
        get
        {
            var level = DifficultyLevelsForGameType.FirstOrDefault(l => l.DifficultyForType == GameManager.Instance.GameDeployType);
            return level != null ? level.DifficultyLevel : diffLevel;
        }
    }

    /// <summary>
    /// The league's current race, and the versus once the league has ended.
    /// </summary>
    public override ATrackComponent CurrentTrackComponent
    {
        get { return league.isLeagueEnded() ? versus : league.CurrentTrackComponent; }
    }

    public override int getTrackComponentSize()
    {
        return league.TrackComponents.Count + 1;
    }

    public override SingleplayerMode.AiSpeedModifierWithFallback GetAiSpeedModifier()
    {
        return league.isLeagueEnded() ? VersusAiSpeedModifier : league.GetAiSpeedModifier();
    }

    /// <summary>
    /// The comic of the league's next race, if it has one.
    /// </summary>
    public bool NextIsComic
    {
        get { return !league.isLeagueEnded() && league.GetComic != null && league.GetComic.UseComic; }
    }

    public string ComicSceneName
    {
        get { return league.GetComic.ComicScene; }
    }

    public int GetCupIndex()
    {
        return Array.IndexOf(GameManager.Instance.dummy.cups, this);
    }

    /// <summary>
    /// Starts the cup from its first race with no points, and the versus not yet tried.
    /// </summary>
    public void startCup()
    {
        IsActive = true;
        league.resetLeague();
        versus.IsPlayerWinner = false;
        versus.IsPlayerTriedVersus = false;
    }

    /// <summary>
    /// Moves on after a race of the cup, or a walkover: to the league's next race, and after a won
    /// versus to the end of the cup.
    /// </summary>
    public void continueCup()
    {
        if (!league.isLeagueEnded())
        {
            league.nextRace();
        }
        else if (versus.IsPlayerWinner)
        {
            finishCup();
        }
    }

    private void finishCup()
    {
        WasFinished = true;
        CupStars = Math.Max(CupStars, league.calculateStars());

        GameManager.Instance.dummy.player.BigPoints += hardPrize;
        GameManager.Instance.dummy.player.SmallPoints += softPrize;

        int index = GetCupIndex();
        if (index >= 0 && index + 1 < GameManager.Instance.dummy.cups.Length)
        {
            GameManager.Instance.dummy.cups[index + 1].IsUnlocked = true;
        }
    }

    /// <summary>
    /// Returns false if the cup is already unlocked. Both currencies must cover their prices; the
    /// insufficient-funds handler may top them up before the second check.
    /// </summary>
    public bool buy()
    {
        if (IsUnlocked)
        {
            return false;
        }
        var player = GameManager.Instance.dummy.player;
        if (!playerHasMoney())
        {
            player.OnInsufficientFounds(new InsuficientFoundsEventArgs(softPrice - player.SmallPoints,
                                                                      hardPrice - player.BigPoints));
            if (!playerHasMoney())
            {
                return false;
            }
        }
        player.BigPoints -= hardPrice;
        player.SmallPoints -= softPrice;
        IsUnlocked = true;
        return true;
    }

    private bool playerHasMoney()
    {
        var player = GameManager.Instance.dummy.player;
        return player.BigPoints >= hardPrice && player.SmallPoints >= softPrice;
    }

    public bool IsUnlocked
    {
        get { return _isUnlocked; }
        set { _isUnlocked = value; PreferencesWrapper.savePropery(cupName + "isUnlocked", value); }
    }

    /// <summary>
    /// The cup being played; CareerModel.init takes it as the current cup.
    /// </summary>
    public bool IsActive
    {
        get { return _isActive; }
        set { _isActive = value; PreferencesWrapper.savePropery(cupName + "isActive", value); }
    }

    public bool WasFinished
    {
        get { return _wasFinished; }
        protected set { _wasFinished = value; PreferencesWrapper.savePropery(cupName + "wasFinished", value); }
    }

    /// <summary>
    /// The best league stars of a won cup, 0 before the first win.
    /// </summary>
    public int CupStars
    {
        get { return _cupStars; }
        protected set { _cupStars = value; PreferencesWrapper.savePropery(cupName + "cupStars", value); }
    }

    public int TimesLeagueWasFailed
    {
        get { return _timesLeagueWasFailed; }
        set { _timesLeagueWasFailed = value; PreferencesWrapper.savePropery(cupName + "timesLeagueWasFailed", value); }
    }

    public bool WasFailedRepeatedly()
    {
        return TimesLeagueWasFailed >= RepeatedFailures;
    }
}
