using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ghost race: the best recorded runs of other players on the track, for the chosen difficulty,
/// come from the server before the race loads; the player's own run is uploaded at its end.
/// </summary>
[Serializable]
public class GhostModel : AModeModel
{
    public int HardFirstPrize, SoftFirstPrize, HardSecondPrize, SoftSecondPrize;
    public float EasyPrizeMultiplayer, NormalPrizeMultiplayer, HardPrizeMultiplayer;

    /// <summary>
    /// Fires when the ghosts have come and the race is about to load.
    /// </summary>
    public event EventHandler RaceStartingEvent;

    public GhostTrackComponent[] trackComponents;

    /// <summary>
    /// The ghosts of the race being loaded.
    /// </summary>
    [HideInInspector]
    public List<GhostProtocol> protocols = new List<GhostProtocol>();

    public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty { get; set; }

    public override void init()
    {
        trackComponents = new GhostTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new GhostTrackComponent { trackIndex = i };
            trackComponents[i].init("GhostMode");
        }
    }

    public override ATrackComponent CurrentTrackComponent { get { return trackComponents[currentTrack]; } }

    public override int getTrackComponentSize() { return trackComponents.Length; }

    /// <summary>
    /// The categories in turn, back to the first after the last.
    /// </summary>
    public void NextMultiplayerDifficultyLevel()
    {
        int count = Enum.GetValues(typeof(ShipProfile.MULTIPAYER_DIFF_CATEGORY)).Length;
        MultiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)(((int)MultiplayerDifficulty + 1) % count);
    }

    public void PrevMultiplayerDifficultyLevel()
    {
        int count = Enum.GetValues(typeof(ShipProfile.MULTIPAYER_DIFF_CATEGORY)).Length;
        MultiplayerDifficulty = (ShipProfile.MULTIPAYER_DIFF_CATEGORY)(((int)MultiplayerDifficulty + count - 1) % count);
    }

    /// <summary>
    /// A locked track loads nothing. Otherwise the ghosts are asked for; the race loads when they
    /// come.
    /// </summary>
    public override void loadLevel()
    {
        if (!CurrentTrack.IsUnlocked)
            return;
        GameManager.Instance.server.GhostServer.GhostsObtained += HandleGhostsObtained;
        GameManager.Instance.server.GhostServer.GetGhosts(CurentTrackIndex, (int)MultiplayerDifficulty);
    }

    private void HandleGhostsObtained(List<GhostProtocol> ghosts)
    {
        GameManager.Instance.server.GhostServer.GhostsObtained -= HandleGhostsObtained;
        protocols = ghosts;
        StartRace();
    }

    /// <summary>
    /// The ghost race's end hands over to the summary without scoring, so the model scores the
    /// race (prizes and stars) when it ends, once for each race.
    /// </summary>
    protected void StartRace()
    {
        if (RaceStartingEvent != null) RaceStartingEvent(this, EventArgs.Empty);
        GA.API.Design.NewEvent("Ghost Race Started", CurentTrackIndex);
        RaceRules.OnEndRaceEvent -= checkScore;
        RaceRules.OnEndRaceEvent += checkScore;
        base.loadLevel();
    }

    public override void checkScore()
    {
        base.checkScore();
        GA.API.Design.NewEvent(String.Format("Place Obtained In Ghost Race {0}", CurentTrackIndex), RaceRules.Player.Stats.Place);
    }

    /// <summary>
    /// Only first and second place pay.
    /// </summary>
    public override int getRaceSoftPrize(int place)
    {
        return Prize(place == 1 ? SoftFirstPrize : place == 2 ? SoftSecondPrize : 0);
    }

    public override int getRaceHardPrize(int place)
    {
        return Prize(place == 1 ? HardFirstPrize : place == 2 ? HardSecondPrize : 0);
    }

    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        hardPrize = getRaceHardPrize(1);
        softPrize = getRaceSoftPrize(1);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize)
    {
        hardPrize = getRaceHardPrize(2);
        softPrize = getRaceSoftPrize(2);
    }

    /// <summary>
    /// The prize times the chosen difficulty's multiplier (the normal one for any but EASY and HARD).
    /// </summary>
    int Prize(int prize)
    {
        float multiplier = MultiplayerDifficulty == ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY ? EasyPrizeMultiplayer
            : MultiplayerDifficulty == ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD ? HardPrizeMultiplayer : NormalPrizeMultiplayer;
        return Mathf.RoundToInt(prize * multiplier);
    }

    /// <summary>
    /// Recorded ghosts only replay; the fake ghosts that fill the grid are driven by the computer
    /// and keep the shared single-player pace.
    /// </summary>
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
