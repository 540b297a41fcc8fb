/*
 * Tutorial condition met once the player ship takes any barrier key present in the scene.
 * Initialization resets the flag, subscribes to every key's bonus-taken event and places an arrow
 * 8 units above each key. Finalization undoes both, and the flag stays set until the next
 * initialization.
 */
using UnityEngine;
using System;

[Serializable]
public class BarierKeyUsed : TutorialCondition
{
    [System.NonSerialized]
    private BarrierKey[] _keys;
    [System.NonSerialized]
    private bool _bonusTaken;

    public BarierKeyUsed()
    {
    }

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        _keys = (BarrierKey[])UnityEngine.Object.FindObjectsOfType(typeof(BarrierKey));
        foreach (BarrierKey key in _keys)
        {
            key.BonusTakenEvent += HandleBonusTakenEvent;
            key.CreateArrowAbove(8);
        }
    }

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e)
    {
        if (e.Ship is PlayerShip)
        {
            _bonusTaken = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach (BarrierKey key in _keys)
        {
            key.BonusTakenEvent -= HandleBonusTakenEvent;
            key.FreeArrowAbove();
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }
}
