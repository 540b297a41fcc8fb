/*
 * Marks a tutorial step done once the player's rocket ammo drops. Current ammo is stored as a
 * baseline. Each AmmoChangeEvent compares against the baseline and updates it.
 */
using System;
using UnityEngine;

[Serializable]
public class RocketUsed: TutorialCondition
{
    [NonSerialized]
    PlayerShip _ship;

    [NonSerialized]
    bool _used;
    [NonSerialized]
    int ammo;

    /// <summary>
    /// Lower than the stored ammo means a rocket was spent, e.g. 4 then 3 sets the flag; the
    /// baseline then moves to the new value either way.
    /// </summary>
    private void RocketAmmoChanged(int ammount)
    {
        if(ammount < ammo)
        {
            _used = true;
        }
        ammo = ammount;
    }

    public override void InitializeCondition()
    {
        _used = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        // The baseline is read before subscribing, so the first event compares against real ammo.
        ammo = _ship.ShipFight.rockets.Ammo;
        _ship.ShipFight.rockets.AmmoChangeEvent += RocketAmmoChanged;
    }

    public override void FinalizeCondition()
    {
        _ship.ShipFight.rockets.AmmoChangeEvent -= RocketAmmoChanged;
    }

    public override bool IsConditionFulfill()
    {
        return _used;
    }

}
