/*
 * Runs challenges from a configured array of track components: each is initialised under
 * "ChallengeModel", and after a race the current component judges it before this mode's fixed
 * prizes are paid.
 */
using System;

[System.Serializable]
public class ChallengeModel : AModeModel
{
    public int hardPrize;
    public int softPrize;
    public ChallengeTrackComponent[] trackComponents;

    public ChallengeModel()
    {
       
    }

    public override void init()
    {
       
        foreach (ChallengeTrackComponent trackComponent in trackComponents)
        {
            trackComponent.init("ChallengeModel");
        }
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            return trackComponents[currentTrack];
        }
    }

    public override void checkScore()
    {
        // The component scores first; only a winner then gets hardPrize and softPrize. The base
        // scoring is skipped, so a loser gains nothing here.
        this.CurrentTrackComponent.checkScore();
        if (this.trackComponents[currentTrack].IsPlayerWinner)
        {
            PlayerProfile player = GameManager.Instance.dummy.player;
            player.BigPoints += hardPrize;
            player.SmallPoints += softPrize;
            LeaderboardManager.AddScore(softPrize);
        }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return null;
    }
}
