/*
 * Tutorial action that moves every ship in the tutorial race's starting-position map back to its
 * recorded slot. The cast throws unless the current rules are a TutorialRace.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SetAllShipsToStartingPosition : TutorialAction
{
    public SetAllShipsToStartingPosition()
    {
    }

    public override void Execute()
    {
        foreach (KeyValuePair<Ship, int> p in ((TutorialRace)GameManager.Instance.CurrentModel.RaceRules).StartingPositions)
        {
            ((TutorialRace)GameManager.Instance.CurrentModel.RaceRules).ShipsRoot.setElementToPosition(p.Value, p.Key);
        }
    }
}
