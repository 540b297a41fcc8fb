/*
 * Marks a tutorial step done once a rocket the player fires damages a non-mine target and leaves
 * it at HP zero or below. Each rocket reported by UsedEvent is subscribed and stored in
 * _destroyers. On its first damage report the rocket unsubscribes itself but stays in the list
 * until FinalizeCondition clears it. While the step runs, an arrow sits above the first enemy ship
 * and HUD tutorial arrow 3 is shown.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class KillWithRocket: TutorialCondition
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

        // Only rockets are watched; gun and mine hits do not count for this step.
        _ship.ShipFight.rockets.UsedEvent += RocketUsedHandler;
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
        // HUD arrow slot 3 belongs to this step; FinalizeCondition switches the same slot off.
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[3].SetActive(true);
    }

    public override void FinalizeCondition()
    {
        _ship.ShipFight.rockets.UsedEvent -= RocketUsedHandler;

        foreach(var destroyer in _destroyers)
        {
            // Rockets that already reported a hit are still in the list and get unsubscribed again
            // here.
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
        // Hides the HUD arrow shown at initialization.
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[3].SetActive(false);

    }

    public override bool IsConditionFulfill()
    {
        return _killed;
    }

    /// <summary>
    /// Receives each fired rocket and starts watching its damage.
    /// </summary>
    void RocketUsedHandler(IDestroyer destroyer)
    {
        destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _destroyers.Add(destroyer);
    }

    /// <summary>
    /// Only a rocket's first damage report is judged: the first line unsubscribes the sender, which
    /// must be an IDestroyer for the cast to succeed.
    /// </summary>
    void HandleDealtDamadgeEvent (object sender, DamadgeDealtEventArgs e)
    {
        ((IDestroyer)sender).DealtDamadgeEvent -= HandleDealtDamadgeEvent;
        if(e.Target is TrackMine)
        {
            return;
        }
        // Kill test: target HP at or below zero after the hit.
        if(e.Target.HP <= 0)
        {
            _killed = true;
        }
    }
}
