/*
 * Runs a time trial with one serialized component per track. init prepares each component,
 * loadLevel logs an analytics event only for unlocked tracks but always calls the base load, and
 * checkScore logs the place after base scoring.
 */
using System;

[Serializable]
public class TimeTrialModel : AModeModel
{
    public TimeTrialTrackComponent[] trackComponents;

    public override void init()
    {
        // The components come from the serialized array rather than being created here, so it must
        // hold every track index that CurrentTrackComponent is asked for.
        foreach (TimeTrialTrackComponent trackComponent in trackComponents)
        {
            trackComponent.init("TimeTrialModel");
        }
    }


    public override ATrackComponent CurrentTrackComponent
    {
        get { return trackComponents[currentTrack];}
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    public override void loadLevel()
    {
        if (CurrentTrack.IsUnlocked)
        {
            GA.API.Design.NewEvent("Time Trial Race Started", CurentTrackIndex);
        }

        base.loadLevel();
        
    }
    public override void checkScore()
    {
        base.checkScore();        
        GA.API.Design.NewEvent(String.Format("Place Obtained In Time Trial {0}", CurentTrackIndex), RaceRules.Player.Stats.Place);
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
