/*
 * Tutorial condition met once the player destroys a track mine with the gun, a rocket or a mine.
 * The player's gun reports damage directly. Each rocket or mine fired raises a used event that
 * hands over its own destroyer, which is then watched too and kept in a list so finalization can
 * detach it. Initialization also parents an arrow above each mine, and finalization removes those
 * arrows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DestroyMine : TutorialCondition
{
    [System.NonSerialized]
    private PlayerShip _ship;
    [System.NonSerialized]
    private bool _killed;
    [System.NonSerialized]
    private List<IDestroyer> _destroyers;
    [System.NonSerialized]
    private TrackMine[] _bonuses;

    public DestroyMine()
    {
    }

    public override void InitializeCondition()
    {
        _killed = false;
        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        _ship.ShipFight.gun.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _ship.ShipFight.rockets.UsedEvent += RocketUsedHandler;
        _ship.ShipFight.mines.UsedEvent += MineUsedHandler;

        // The list is reused between runs of the task: a later initialization empties it instead
        // of replacing it.
        if (_destroyers == null)
        {
            _destroyers = new List<IDestroyer>();
        }
        else
        {
            _destroyers.Clear();
        }

        _bonuses = UnityEngine.Object.FindObjectsOfType<TrackMine>();
        foreach (var bonus in _bonuses)
        {
            var tArrowObject = UnityEngine.Object.Instantiate(GameManager.Instance.TutorialManager.tutArrow) as TutorialArrow;
            tArrowObject.transform.parent = bonus.transform;
            // The arrow sits three units above the mine in its local space, so it follows the
            // mine.
            tArrowObject.transform.localPosition = Vector3.up * 3f;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _killed;
    }

    private void HandleDealtDamadgeEvent(object sender, DamadgeDealtEventArgs e)
    {
        if (!(e.Target is TrackMine))
        {
            return;
        }
        // A hit counts only when it leaves the mine's HP at zero or below; damage that leaves the
        // mine with HP is ignored.
        if (e.Target.HP <= 0)
        {
            _killed = true;
        }
    }

    private void RocketUsedHandler(IDestroyer destroyer)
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

        foreach (var bonus in _bonuses)
        {
            // Only the first arrow found under each mine is destroyed.
            var tArrow = bonus.gameObject.GetComponentInChildren<TutorialArrow>();
            if (tArrow != null)
            {
                UnityEngine.Object.Destroy(tArrow.gameObject);
            }
        }
    }

    private void MineUsedHandler(IDestroyer destroyer)
    {
        destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _destroyers.Add(destroyer);
    }
}
