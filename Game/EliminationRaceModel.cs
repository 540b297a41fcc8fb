using System;

/// <summary>
/// Offline elimination race against AI.
/// </summary>
[Serializable]
public class EliminationRaceModel : OfflineRaceModel
{
    protected override string Kind
    {
        get { return "Elimination"; }
    }

    protected override ATrackComponent NewTrackComponent(int laps)
    {
        return new EliminationRaceTrackComponent { laps = laps };
    }
}
