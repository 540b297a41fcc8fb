using System;

/// <summary>
/// Offline destruction race against AI.
/// </summary>
[Serializable]
public class DestructionRaceModel : OfflineRaceModel
{
    protected override string Kind
    {
        get { return "Destruction"; }
    }

    protected override ATrackComponent NewTrackComponent(int laps)
    {
        return new DestructionRaceTrackComponent { laps = laps };
    }
}
