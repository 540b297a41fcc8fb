/*
 * Tutorial condition met once the player gun's ammo count falls below its last known value after
 * initialization.
 */
using System;

[Serializable]
public class GunUsed : TutorialCondition
{
    [System.NonSerialized]
    private PlayerShip _ship;
    [System.NonSerialized]
    private bool _used;
    [System.NonSerialized]
    private int ammo;

    public GunUsed()
    {
    }

    private void GunAmmoChanged(int ammount)
    {
        // Only a decrease sets the flag. For example, a change from 10 to 9 sets it, while a
        // pickup from 10 to 15 does not but moves the baseline to 15.
        if (ammount < ammo)
        {
            _used = true;
        }
        ammo = ammount;
    }

    public override void InitializeCondition()
    {
        _used = false;
        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        ammo = _ship.ShipFight.gun.Ammo;
        _ship.ShipFight.gun.AmmoChangeEvent += GunAmmoChanged;
    }

    public override void FinalizeCondition()
    {
        _ship.ShipFight.gun.AmmoChangeEvent -= GunAmmoChanged;
    }

    public override bool IsConditionFulfill()
    {
        return _used;
    }
}
