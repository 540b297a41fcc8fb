/*
 * Marks a tutorial step done once a mine the player lays damages a non-mine target and leaves it
 * at HP zero or below. Each mine reported by UsedEvent is subscribed and stored in _destroyers. On
 * its first damage report a mine unsubscribes itself and leaves the list, so only that first hit
 * is judged. FinalizeCondition drops whatever mines are still pending and removes the arrow placed
 * over the first enemy.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class KillWithMine: TutorialCondition
{
    [NonSerialized]
    PlayerShip _ship;

    [NonSerialized]
    bool _killed;
    [NonSerialized]
    List<IDestroyer> _destroyers;
    [NonSerialized]
    Ship[] _enemies;


    public override void InitializeCondition()
    {
        _killed = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));


        // Only mines are watched here; gun and rocket hits never reach the handler.
        _ship.ShipFight.mines.UsedEvent += MineUsedHandler;

        if(_destroyers == null)
        {
            _destroyers = new List<IDestroyer>();
        }
        else
        {
            _destroyers.Clear();
        }

        _enemies = UnityEngine.Object.FindObjectsOfType<Ship>().Where((Ship ship) =>
        {
            return !(ship is PlayerShip);
        }).ToArray();

        TutorialArrow arrow = UnityEngine.Object.Instantiate(GameManager.Instance.TutorialManager.tutArrow) as TutorialArrow;
        arrow.transform.parent = _enemies[0].transform;
        arrow.transform.localEulerAngles = Vector3.zero;
        arrow.transform.localPosition = Vector3.up*3;
    }

    public override void FinalizeCondition()
    {
        _ship.ShipFight.mines.UsedEvent -= MineUsedHandler;

        foreach(var destroyer in _destroyers)
        {
            // Null entries are skipped so the unsubscribe does not throw on them.
            if(destroyer != null)
            {
                destroyer.DealtDamadgeEvent -= HandleDealtDamadgeEvent;
            }
        }
        _destroyers.Clear();


        var arrow = _enemies[0].gameObject.GetComponentInChildren<TutorialArrow>();
        if(arrow != null)
        {
            UnityEngine.Object.Destroy(arrow.gameObject);
        }
    }

    public override bool IsConditionFulfill()
    {
        return _killed;
    }

    /// <summary>
    /// Receives each mine as it is laid and starts watching its damage.
    /// </summary>
    void MineUsedHandler (IDestroyer destroyer)
    {
        destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _destroyers.Add(destroyer);
    }

    /// <summary>
    /// Handles a mine's damage report once: the sending mine is unsubscribed and dropped from
    /// _destroyers, so a later hit from the same mine goes unseen, then the kill test runs. The
    /// sender must be an IDestroyer or the cast throws.
    /// </summary>
    void HandleDealtDamadgeEvent (object sender, DamadgeDealtEventArgs e)
    {
        ((IDestroyer)sender).DealtDamadgeEvent -= HandleDealtDamadgeEvent;
        _destroyers.Remove((IDestroyer)sender);
        if(e.Target is TrackMine)
        {
            return;
        }
        // Kill test: HP at or below zero after the hit, e.g. 0 or -2 both count.
        if(e.Target.HP <= 0)
        {
            _killed = true;
        }
    }
}
