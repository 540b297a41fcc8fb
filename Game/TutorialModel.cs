/*
 * Sets up a one-track tutorial race. init prepares its single component, forces one lap and the
 * first difficulty level, and resets the second-tutorial flag, while quit lets the TutorialRace
 * rules end the tutorial before the base quit.
 */
using System;

[Serializable]
public class TutorialModel : AModeModel
{
    public RacerProfile[] tutorialEnemies;
    public TutorialTrackComponent trackComponent;

    public bool autoLoadSecondTutoral;

    public override void init()
    {
        trackComponent.init("TutorialModel");
        RaceRules.LapPerRace = 1;
        RaceRules.DifficultLevel = GameManager.Instance.singlePlayer.diffLevels[0];

        autoLoadSecondTutoral = false;
    }

    public override int getTrackComponentSize()
    {
        return 1;
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return trackComponent; }
    }

    public override void quit()
    {
        ((TutorialRace) RaceRules).quitTutorial();
        base.quit();
    }

    public override void loadLevel()
    {
        GA.API.Design.NewEvent("Tutorial Race Started", CurentTrackIndex);
        base.loadLevel();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() { return GameManager.Instance.singlePlayer.AiModifier; }
}
