/*
 * Sets up and starts an offline race against AI of one kind. init builds a track component for
 * each of the game's tracks, gives it that track's lap count and loads the saved difficulty index.
 * loadLevel copies the laps and difficulty into RaceRules, picks the enemy set for the difficulty
 * and starts loading. checkScore records and reports the place reached. The difficulty comes from
 * the saved index in the WorldPaid build and from the per-track array in every other build.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Offline race of one kind (destruction, elimination) against AI; the difficulty is stored in
/// preferences under the kind's name, the laps come per track.
/// </summary>
[Serializable]
public abstract class OfflineRaceModel : AModeModel
{
    [HideInInspector]
    public ATrackComponent[] TrackComponents;
    public SingleRaceModel.SingleRaceEnemies[] EnemiesPerDificulty;

    /// <summary>
    /// Used only by the WorldPaid build.
    /// </summary>
    int _currentDiffIndex;

    /// <summary>
    /// Indexed by track index, so it needs an entry for every track in GameManager; init reads
    /// LapsPerTrack[i] for each one.
    /// </summary>
    public int[] LapsPerTrack;
    public int[] DifficultyLevelsPerTrack;

    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

    /// <summary>
    /// The kind's name in its preference key and analytics events.
    /// </summary>
    protected abstract string Kind { get; }

    protected abstract ATrackComponent NewTrackComponent(int laps);

    public override void init()
    {
        // The field's current value is the default, so a key that was never saved keeps it, 0
        // unless set elsewhere.
        _currentDiffIndex = PreferencesWrapper.loadIntPropery(Kind + "RaceDiffIndex", _currentDiffIndex);

        TrackComponents = new ATrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < TrackComponents.Length; i++)
        {
            TrackComponents[i] = NewTrackComponent(LapsPerTrack[i]);
            TrackComponents[i].trackIndex = i;
            TrackComponents[i].init(GetType().Name);
        }
        // The component loop has to finish first, because Laps and CurrentDiffLevel read through
        // currentTrack.
        RaceRules.LapPerRace = Laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return TrackComponents[currentTrack]; }
    }

    public override int getTrackComponentSize()
    {
        return TrackComponents.Length;
    }

    /// <summary>
    /// Only the WorldFree build pays hard currency, and only for first place.
    /// </summary>
    public override int getRaceHardPrize(int place)
    {
        if (GameManager.Instance.GameDeployType == GameType.WorldFree &&
            place == 1)
        {
            return 50;
        }
        return 0;
    }

    public override void loadLevel()
    {
        RaceRules.raceModel = this;
        RaceRules.LapPerRace = Laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;

        // On a locked track RaceRules is still updated above, but no enemies are set and nothing
        // loads.
        if (CurrentTrack.IsUnlocked)
        {
            SingleRaceModel.SingleRaceEnemies enemies =
                EnemiesPerDificulty.FirstOrDefault(epd => epd.DifficultyLevelIndex == CurrentDiffIndex);
            // With no entry for the difficulty, or an empty enemy list, the single-player enemies
            // are restored.
            if (enemies != null && enemies.Enemies != null && enemies.Enemies.Length > 0)
            {
                GameManager.Instance.singlePlayer.Enemies = enemies.Enemies;
            }
            else
            {
                GameManager.Instance.singlePlayer.RestoreEnemies();
            }
            GameManager.Instance.CurrentModel = this;
            GA.API.Design.NewEvent(Kind + " Race Started", CurentTrackIndex);
            GameManager.Instance.load();
        }
    }

    public DifficultLevel CurrentDiffLevel
    {
        get { return GameManager.Instance.singlePlayer.diffLevels[CurrentDiffIndex]; }
    }

    protected int CurrentDiffIndex
    {
        get
        {
            // In other builds the setter still stores and saves the index, but this getter ignores
            // it.
            if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                return _currentDiffIndex;
            else
                return DifficultyLevelsPerTrack[currentTrack];
        }
        set
        {
            _currentDiffIndex = value;
            RaceRules.DifficultLevel = CurrentDiffLevel;
            PreferencesWrapper.savePropery(Kind + "RaceDiffIndex", value);
        }
    }

    public void NextDiffLevel()
    {
        // Wraps around: with 3 difficulty levels, index 2 gives (2 + 1) % 3 = 0.
        CurrentDiffIndex = ((CurrentDiffIndex + 1) % GameManager.Instance.singlePlayer.diffLevels.Length);
    }

    public int Laps
    {
        get { return LapsPerTrack[currentTrack]; }
    }

    public override void checkScore()
    {
        base.checkScore();
        SetBestPlace(RaceRules.Player.Stats.Place);
        GA.API.Design.NewEvent(String.Format("Place Obtained In {0} Race {1} {2}", Kind, CurentTrackIndex, CurrentDiffLevel.name), RaceRules.Player.Stats.Place);
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // The model's own modifier applies only when its Override flag is set; otherwise the
        // single-player default is used.
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
}
