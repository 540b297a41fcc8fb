using System;

/// <summary>
/// The test menu's model: a single race on any unlocked track at the first difficulty level. Its
/// stars and results are kept apart from the real modes.
/// </summary>
[Serializable]
public class DebugModel : AModeModel
{
    private SingleRaceTrackComponent[] trackComponents;

    public override void init()
    {
        trackComponents = new SingleRaceTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new SingleRaceTrackComponent();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("DebugModel");
            trackComponents[i].RaceRules.raceModel = this;
            trackComponents[i].RaceRules.LapPerRace = trackComponents[i].laps;
            trackComponents[i].RaceRules.DifficultLevel = GameManager.Instance.singlePlayer.diffLevels[0];
        }
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return trackComponents[currentTrack]; }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
