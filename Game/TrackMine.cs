/*
 * A mine that damages any ship colliding with it, then explodes and hides. It can also be shot,
 * which counts toward the Sapper achievement when the shooter is the player. Ships aiming at it
 * are tracked in aimers so that hiding clears their aim. The hiding flag stops aim from editing
 * aimers while hide loops over it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TrackMine : ABonus, IDestroyer, IDestructable
{
    public int damage = 50;
    /// <summary>
    /// Ships currently aiming at this mine, held without duplicates.
    /// </summary>
    List<Ship> aimers = new List<Ship>();
    bool hiding;

	void OnCollisionEnter(Collision other)
	{
        // The colliding ship goes into the inherited ship field, which execute reads.
        ship = other.transform.GetComponent<Ship>();
        if (ship!= null)
        {
            // The taken event is raised before damage is applied and before the mine is destroyed.
            this.OnBonusTakenEvent(new BonusTakenEventArgs(ship));
			execute();
            destroy();
		}
	}
    void ClearAim(Ship aimer)
    {
        aimer.ShipFight.aiming.RemoveFromAim(this);
        aimer.ShipFight.LastAimed = null;
    }

	/// <summary>
	/// Passes the mine itself as the damage source; a ship without ShipEnergy takes no damage.
	/// </summary>
	public override void execute()
	{
		if(ship.ShipEnergy != null)
        {
			ship.ShipEnergy.takeDamage(this);
		}
	}
    public override void hide()
    {
        // While set, aim leaves aimers alone, since the loop below walks that list.
        hiding = true;
        foreach (var aimer in aimers)
        {
            ClearAim(aimer);
        }
        aimers.Clear();
        base.hide();
        hiding = false;
    }
    public event EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;

	public void takeDamage(IDestroyer damager)
	{
        // Inactive mines ignore hits, so a mine already destroyed is not counted or exploded
        // twice.
        if (this.gameObject.activeSelf)
        {
            if(damager.Owner== GameManager.Instance.CurrentModel.RaceRules.Player)
            {
                GameManager.Instance.AchievementManager.Sapper.Destroyed++;
            }
            destroy();
        }
		
	}
	
	public void takeDamage(AWeapon weapon)
	{
        if (this.gameObject.activeSelf)
        {
            if(weapon.Owner==GameManager.Instance.CurrentModel.RaceRules.Player)
            {
                GameManager.Instance.AchievementManager.Sapper.Destroyed++;
            }
            destroy();
		}
        
    }
	
	public void addEnergy(int energy)
	{
	}

	public void destroy()
    {
        var effect = PoolManager.Instance.spawnEffect("explosion");
        if (effect != null)
        {
            effect.transform.position = this.transform.position;
            effect.transform.rotation = this.transform.rotation;
            effect.play();
        }

        hide();
	}

    /// <summary>
    /// Outside hide, adds or removes the aimer without creating duplicates. During hide, a ship
    /// that starts aiming has its aim cleared at once instead of being added.
    /// </summary>
    public void aim(Ship _aimer, bool isAimed)
    {
        if (!hiding)
        {
            if (isAimed && !aimers.Contains(_aimer))
            {
                aimers.Add(_aimer);
            }
            if (!isAimed && aimers.Contains(_aimer))
            {
                aimers.Remove(_aimer);
            }
        }
        else
        {
            if (isAimed && !aimers.Contains(_aimer))
            {
                this.ClearAim(_aimer);
            }
        }
            
        
    }

    /// <summary>
    /// Fixed at 0, and Owner below is always null: the mine has no health and no owning ship.
    /// </summary>
    public int HP
    {
        get 
        {
          return 0;
        }
    }
    public Ship Owner
    {
        get
        {
        return null;
        }
    }

    public Transform getTransform()
    {
        return this.transform;
    }
    /// <summary>
    /// Only an active mine can be aimed at.
    /// </summary>
    public bool isAimable()
    {
        return this.gameObject.activeSelf;
    }

    public float Damage
    {
        get
        {
            return this.damage;
        }
    }
}
