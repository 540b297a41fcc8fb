/*
 * Tutorial action that returns the player ship to the slot recorded for it in the tutorial race's
 * starting positions. The dictionary lookup throws if the player has no entry.
 */
using UnityEngine;
using System;

[Serializable]
public class SetPlayerToStartingPosition : TutorialAction 
{
    public SetPlayerToStartingPosition()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            ((TutorialRace)GameManager.Instance.CurrentModel.RaceRules).ShipsRoot.setElementToPosition(((TutorialRace)GameManager.Instance.CurrentModel.RaceRules).StartingPositions[playerShip], playerShip);
        }
    }
}
