/*
 * Drops a mine 5.5 units behind the owner, using playerMine for a PlayerShip, copies the
 * multiplied damage and owner into it and raises UsedEvent with it.
 */
using UnityEngine;
using System;

[Serializable]
public class MineLauncher : AWeapon
{
    public Mine mine;
    public Mine playerMine;
	
	public override void use(IDestructable aim)
	{
		this.type = WeaponType.Mine;
        playSound();
        var m = (Mine)UnityEngine.Object.Instantiate((owner is PlayerShip ? playerMine : mine), owner.transform.position + owner.transform.forward * -5.5f, owner.transform.rotation);
		m.Damage = Damage;
        m.Owner = Owner;
		if (UsedEvent != null)
            UsedEvent(m);
	}
}
