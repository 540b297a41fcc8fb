/*
 * Marks a tutorial step done once the player's quick-respawn count drops. The count is stored as a
 * baseline. Each QuickRespawnAmountEvent compares against that baseline and updates it.
 */
using System;
using UnityEngine;

[Serializable]
public class QuickRespawnUsed: TutorialCondition
{
    [NonSerialized]
    PlayerShip _ship;

    [NonSerialized]
    bool _respawnUsed;
    [NonSerialized]
    int respawns;

    public override void InitializeCondition()
    {
        _respawnUsed = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        _ship.ShipEnergy.respawns.QuickRespawnAmountEvent += QuickRespawnAmountHandler;
        // The baseline is read right after subscribing; an event fired in between would be
        // compared against the default 0.
        respawns = _ship.ShipEnergy.respawns.QuickRespawns;
    }

    public override void FinalizeCondition()
    {
        _ship.ShipEnergy.respawns.QuickRespawnAmountEvent -= QuickRespawnAmountHandler;
    }

    public override bool IsConditionFulfill()
    {
        return _respawnUsed;
    }

    void QuickRespawnAmountHandler(int amount)
    {
        // A decrease counts as use, e.g. 2 then 1 sets the flag, while 1 then 2 does not.
        if(respawns > amount)
        {
            _respawnUsed = true;
        }

        // The baseline follows each report, so a refill followed by use is still caught.
        respawns = amount;
    }


}
