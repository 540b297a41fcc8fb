/*
 * Base for the ship weapons: each subclass implements use against an optional target, while this
 * class holds the ammo count, the base damage and its multiplier, the shot delay and the firing
 * sound. Owner must be set before use, since playSound and the subclasses read it, and changes to
 * Ammo are pushed to AmmoChangeEvent.
 */
using UnityEngine;
[System.Serializable]
public abstract class AWeapon
{
	public WeaponType type;

    #region delegates
    public delegate void AmmoChangeHandler(int amount);
	public delegate void UsedHandler(IDestroyer destroyer);
    #endregion

    #region events
    public AmmoChangeHandler AmmoChangeEvent;
    public UsedHandler UsedEvent;
    #endregion

    protected Ship owner;
    protected int ammo;
    public float damage = 2f;
    protected float damageMultiplier = 1f;
    public float shotDelay = 0.05f;
    protected bool isWaitingForShot;
    public AudioClip sound;
    protected AudioSource audioS;

	public enum WeaponType
	{
		MGun,
		Rocket,
		Mine,
	}

    public int Ammo
    {
        get
        {
            return ammo;
        }
        // Every assignment raises AmmoChangeEvent with the new count, even when it equals the old
        // one.
        set
        {
            ammo = value;
            if (AmmoChangeEvent != null)
                AmmoChangeEvent.Invoke(ammo);
        }
    }


    public Ship Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    public bool IsWaitingForShot
    {
        get
        {
            return isWaitingForShot;
        }
        set
        {
            isWaitingForShot = value;
        }
    }


    public float Damage
    {
        // Effective damage is base times multiplier, e.g. 2 × 1.5 = 3; the setter changes only the
        // base.
        get
        {
            return damage * damageMultiplier;
        }
        set
        {
            damage = value;
        }
    }



    public float DamageMultiplier
    {
        get
        {
            return damageMultiplier;
        }
        set
        {
            damageMultiplier = value;
        }
    }

    protected void playSound()
    {
        // Plays only when a clip is set and sound is on in the settings; owner must be non-null
        // then.
        if (sound != null
            && GameManager.Instance.settings.IsSoundOn)
        {
            owner.playSingleSound(sound, PoolManager.Instance.weaponsVol);
        }
    }
    public AudioSource Audio
    {
        get
        {
            return audioS;
        }
        set
        {
            audioS = value;
        }
    }

    public abstract void use(IDestructable aim);
}
