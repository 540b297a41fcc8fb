/*
 * Marks a tutorial step done once the player's shield count drops, meaning a shield was used.
 * Every ShieldBonus in the scene gets an arrow and a taken-event subscription. Any pickup of one
 * shows HUD tutorial arrow 4. The shield count works like the other usage conditions: a stored
 * baseline is compared on each ShieldAmountEvent and replaced.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class ShieldUsed: TutorialCondition
{
    [NonSerialized]
    PlayerShip _ship;

    [NonSerialized]
    bool _used;
    [NonSerialized]
    int shields;
    [NonSerialized]
    ABonus[] _bonuses;

    private void ShieldAmmountChanged(int ammount)
    {
        // A drop from the stored count means use, e.g. 1 then 0 sets the flag, while 0 then 1 does
        // not.
        if(ammount < shields)
        {
            _used = true;
        }
        shields = ammount;
    }

    public override void InitializeCondition()
    {
        // All ABonus objects are fetched and narrowed to ShieldBonus; finalize walks this same
        // array.
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus=> bonus is ShieldBonus).ToArray();
        foreach(var bonus in _bonuses)
        {
            bonus.CreateArrowAbove(5);
            bonus.BonusTakenEvent += HandleBonusTakenEvent;
        }
        _used = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        // The baseline is read before subscribing to the shield event.
        shields = _ship.ShipEnergy.Shields;
        _ship.ShipEnergy.ShieldAmountEvent += ShieldAmmountChanged;
    }

    /// <summary>
    /// Shows HUD arrow 4 on any shield pickup; the ship that took it is not checked.
    /// </summary>
    private void HandleBonusTakenEvent (object sender, BonusTakenEventArgs e)
    {
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[4].SetActive(true);
    }

    public override void FinalizeCondition()
    {
        // HUD arrow 4 is hidden even if no pickup ever showed it.
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[4].SetActive(false);
        _ship.ShipEnergy.ShieldAmountEvent -= ShieldAmmountChanged;
        foreach(var bonus in _bonuses)
        {
            bonus.FreeArrowAbove();
            bonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _used;
    }

}
