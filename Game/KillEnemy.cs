/*
 * Marks a tutorial step done once a hit from the player's gun, a fired rocket or a laid mine
 * leaves a non-mine target at zero HP or below. InitializeCondition subscribes to the gun
 * directly. Each rocket and mine is subscribed as UsedEvent hands it over and is kept in
 * _destroyers so FinalizeCondition can unsubscribe it. InitializeCondition also pins a tutorial
 * arrow above the first non-player ship it finds. IsConditionFulfill just returns the flag the
 * damage handler sets.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class KillEnemy:TutorialCondition
{
    [System.NonSerialized]
    PlayerShip _ship;

    [System.NonSerialized]
    bool _killed;
    [System.NonSerialized]
    List<IDestroyer> _destroyers;
    [System.NonSerialized]
    Ship[] _enemies;

    public override void InitializeCondition()
    {
        _killed = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

        _ship.ShipFight.gun.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _ship.ShipFight.rockets.UsedEvent += RocketUsedHandler;
        _ship.ShipFight.mines.UsedEvent += MineUsedHandler;
        if(_destroyers == null)
        {
            _destroyers = new List<IDestroyer>();
        }
        else
        {
            _destroyers.Clear();
        }

        // Every Ship in the scene except the player's; element 0 carries the arrow, so the scene
        // needs at least one enemy or the indexing here and in FinalizeCondition throws.
        _enemies = UnityEngine.Object.FindObjectsOfType<Ship>().Where((Ship ship) =>
                                                              {
            return !(ship is PlayerShip);
        }).ToArray();


        TutorialArrow arrow = UnityEngine.Object.Instantiate(GameManager.Instance.TutorialManager.tutArrow) as TutorialArrow;
        arrow.transform.parent = _enemies[0].transform;
        // Three units above the enemy in its local space, so the arrow moves with it.
        arrow.transform.localPosition = Vector3.up*3;
    }

    public override bool IsConditionFulfill()
    {
        return _killed;
    }

    void HandleDealtDamadgeEvent (object sender, DamadgeDealtEventArgs e)
    {
        // Hits on a TrackMine are ignored, so destroying a mine does not count as a kill.
        if(e.Target is TrackMine)
        {
            return;
        }
        // A hit counts only if it left the target at HP zero or below, e.g. HP 5 hit for 8 gives
        // -3 and sets the flag; only InitializeCondition clears it again.
        if(e.Target.HP <= 0)
        {
            _killed = true;
        }
    }

    void RocketUsedHandler(IDestroyer destroyer)
    {
        destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _destroyers.Add(destroyer);
    }
    public override void FinalizeCondition()
    {
        _ship.ShipFight.gun.DealtDamadgeEvent -= HandleDealtDamadgeEvent;
        _ship.ShipFight.mines.UsedEvent -= MineUsedHandler;
        _ship.ShipFight.rockets.UsedEvent -= RocketUsedHandler;

        foreach(var destroyer in _destroyers)
        {
            destroyer.DealtDamadgeEvent -= HandleDealtDamadgeEvent;
        }
        _destroyers.Clear();

        // Looks for the arrow under the same enemy it was attached to; if none is found there,
        // nothing is destroyed.
        var arrow = _enemies[0].gameObject.GetComponentInChildren<TutorialArrow>();
        if(arrow != null)
        {
            UnityEngine.Object.Destroy(arrow.gameObject);
        }
    }


    /// <summary>
    /// Same wiring as for rockets: the laid mine's damage is watched and the mine is remembered for
    /// unsubscription.
    /// </summary>
    void MineUsedHandler (IDestroyer destroyer)
    {
        destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _destroyers.Add(destroyer);
    }

}
