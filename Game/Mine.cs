/*
 * A placed mine that damages whatever destructible component enters its trigger, ignoring the ship
 * that owns it, and credits the owner when the hit drops the target's HP from above zero to zero
 * or below.
 */
using System;
using UnityEngine;

public class Mine : MonoBehaviour, IDestroyer
{
    const string weaponName = "mine";

    private float damage;

    protected Ship owner;

    public event EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;

	void OnTriggerEnter(Collider other) {
		Ship s = other.GetComponent<Ship>();
		if (s != null && s == Owner)
		{
			return;
		}
        Component[] behaviours = other.GetComponents<MonoBehaviour>();
        foreach (Component behaviour in behaviours)
        {
            if (behaviour is IDestructable)
            {
                var hp = ((IDestructable)behaviour).HP;
                ((IDestructable)behaviour).takeDamage(this);
                if (DealtDamadgeEvent != null)
                    DealtDamadgeEvent(this, new DamadgeDealtEventArgs((IDestructable)behaviour));
                // Destroy takes effect at the end of the frame, so the kill check and any further
                // destructible components on the same collider are still handled.
                Destroy(gameObject);
                if (hp > 0 && ((IDestructable)behaviour).HP <= 0 && Owner !=null)
                {
                    Owner.DestroyedEnemyShip(s, weaponName);
                }
            }
        }
	}
	
	#region IDestroyer implementieren
	
    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public Ship Owner
    {
        get{ return owner; }
        set{ owner = value; }
    }
	#endregion
}
