/*
 * Reports the step done whenever the player's mine ammo reads zero, checking it at each poll
 * instead of via events. HUD tutorial arrow 1 is shown while the step runs.
 */
using System;
using UnityEngine;


[System.Serializable]
public class MinesAreOut: TutorialCondition
{
    public MinesAreOut()
    {
    }

    [NonSerialized]
    PlayerShip ship;
    public override bool IsConditionFulfill()
    {
        // If mines are already at zero when the step starts, the first poll succeeds.
        return ship.ShipFight.mines.Ammo == 0;
    }

    public override void InitializeCondition()
    {
        ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        // HUD arrow slot 1 is switched off again in FinalizeCondition.
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[1].SetActive(true);
    }

    public override void FinalizeCondition()
    {
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[1].SetActive(false);
    }
}
