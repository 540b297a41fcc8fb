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
    public int HardFirstPrize;
    public int SoftFirstPrize;
    public int HardSecondPrize;
    public int SoftSecondPrize;

    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;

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

    protected virtual void OnRaceStartingEvent(EventArgs e)
    {
        EventHandler handler = RaceStartingEvent;
        if (handler != null) handler(this, e);
    }

    public override void init()
    {
        trackComponents = new GhostTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new GhostTrackComponent();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("GhostMode");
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
        OnRaceStartingEvent(EventArgs.Empty);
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
        int hardPrize = 0;
        int softPrize = 0;
        if (place == 1)
            GetFirstPrize(out hardPrize, out softPrize);
        else if (place == 2)
            GetSecondPrize(out hardPrize, out softPrize);
        return softPrize;
    }

    public override int getRaceHardPrize(int place)
    {
        int hardPrize = 0;
        int softPrize = 0;
        if (place == 1)
            GetFirstPrize(out hardPrize, out softPrize);
        else if (place == 2)
            GetSecondPrize(out hardPrize, out softPrize);
        return hardPrize;
    }

    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        float multiplayer = GetDifficultyPrizeMultiplyer();
        hardPrize = Mathf.RoundToInt(HardFirstPrize * multiplayer);
        softPrize = Mathf.RoundToInt(SoftFirstPrize * multiplayer);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize)
    {
        float multiplayer = GetDifficultyPrizeMultiplyer();
        hardPrize = Mathf.RoundToInt(HardSecondPrize * multiplayer);
        softPrize = Mathf.RoundToInt(SoftSecondPrize * multiplayer);
    }

    float GetDifficultyPrizeMultiplyer()
    {
        switch (MultiplayerDifficulty)
        {
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY:
                return EasyPrizeMultiplayer;
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD:
                return HardPrizeMultiplayer;
            default:
                return NormalPrizeMultiplayer;
        }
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
