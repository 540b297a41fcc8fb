/*
 * Runs a one-track benchmark race: BenchmarkTrack is the only track component, and init sets the
 * race to one lap at the first entry of singlePlayer.diffLevels.
 */
using System;
using UnityEngine;

/// <summary>
/// An equivalent for online track with benchmark results
/// </summary>
[System.Serializable]
public class BenchmarkRaceModel : AModeModel
{

    public BenchmarkTrackComponent BenchmarkTrack;
    public BenchmarkRaceModel()
    {
       
    }

    public override void init()
    {
        BenchmarkTrack.init("BenchmarkModel");
        this.RaceRules.LapPerRace = 1;
        this.RaceRules.DifficultLevel = GameManager.Instance.singlePlayer.diffLevels[0];
    }

    public override int getTrackComponentSize()
    {
        // With one component, the base next, previous and setter arithmetic (for example value %
        // 1) always gives index 0.
        return 1;
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            return BenchmarkTrack;
        }
    }
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // Always uses the single-player AI modifier; this mode has no override of its own.
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
