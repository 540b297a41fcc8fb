/*
 * A machine gun that hits its target instantly: use plays the sound, raises UsedEvent, applies
 * damage through the target's takeDamage, raises DealtDamadgeEvent and credits the owner with a
 * kill. particling is a coroutine that keeps the emitters and particle systems running while
 * isWaitingForShot stays true.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class Gun : AWeapon, IDestroyer
{
    const string weaponName = "gunThe";
    public ParticleEmitter[] particles;
    public ParticleSystem[] particleSystems;
	
	#region IDestroyer implementieren

    public event EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;

	
	#endregion

    public void emitParticles(bool emit)
    {
        foreach(ParticleEmitter part in particles)
        {
            part.emit = emit;
        }
        
    }
    /// <summary>
    /// Does nothing unless isWaitingForShot is already true when started; then loops the systems,
    /// yields each frame until the flag clears, and turns looping off so they finish their current
    /// cycle.
    /// </summary>
    public IEnumerator particling()
    {

        if (isWaitingForShot)
        {
            emitParticles(true);
            foreach (ParticleSystem ps in particleSystems.Where(p => !p.isPlaying))
            {
                ps.Play();    
            }
            foreach (ParticleSystem ps in particleSystems.Where(p => !p.loop))
            {
                ps.loop = true;
            }
            while (isWaitingForShot)
            {
                yield return null;
            }
            foreach (ParticleSystem ps in particleSystems)
            {
                ps.loop = false;
            }
            emitParticles(false);
        }
        yield break;
    }


    public override void use(IDestructable aim)
    {
        type = WeaponType.MGun;
        playSound();

        if (UsedEvent != null)
            UsedEvent(this);

        if (aim != null)
        {
            // HP is read before damage so a kill is credited only when this shot takes it from
            // above zero to zero or below, e.g. 3 to -1 counts, 0 to -2 does not.
            var helt = aim.HP;
            aim.takeDamage(this);
            if (DealtDamadgeEvent != null)
                DealtDamadgeEvent(this, new DamadgeDealtEventArgs(aim));
            var s = aim is MonoBehaviour ? ((MonoBehaviour)aim).GetComponent<Ship>() : null;
            if (helt > 0 && aim.HP <= 0)
            {
                if (Owner != null && s != null)
                {
                    Owner.DestroyedEnemyShip(s, weaponName);
                }
            }
        }
    }

    #region IDestroyer implement

    Ship IDestroyer.Owner
    {
        get { return Owner; }
    }

    float IDestroyer.Damage
    {
        get { return Damage; }
    }

    #endregion
}
