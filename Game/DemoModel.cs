using System;

/// <summary>
/// The demo (attract mode) race that DemoMenu starts: one single race on a set track and
/// difficulty level.
/// </summary>
[Serializable]
public class DemoModel : AModeModel
{
    public SingleRaceTrackComponent trackComponent;
    public int DifficultyLevelIndex;

    public override void init()
    {
        trackComponent.init("DemoModel");
        RaceRules.raceModel = this;
        RaceRules.LapPerRace = trackComponent.laps;
        RaceRules.DifficultLevel = GameManager.Instance.singlePlayer.diffLevels[DifficultyLevelIndex];
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return trackComponent; }
    }

    public override int getTrackComponentSize()
    {
        return 1;
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
