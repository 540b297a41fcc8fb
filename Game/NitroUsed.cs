/*
 * Marks a tutorial step done once the player's nitro count drops, meaning a nitro was spent. The
 * current count is stored as a baseline. Each NitroAmountEvent compares against that baseline and
 * replaces it. HUD tutorial arrow 2 is shown while the step runs.
 */
using System;
using UnityEngine;

[Serializable]
public class NitroUsed: TutorialCondition
{
    [NonSerialized]
    PlayerShip _ship;

    [NonSerialized]
    bool _used;

    [NonSerialized]
    int nitros;


    /// <summary>
    /// A drop from the stored count marks use, e.g. 3 then 2 sets the flag, while 3 then 4 does
    /// not.
    /// </summary>
    private void NitroAmmountChanged(int amount)
    {
        if(amount < nitros)
        {
            _used = true;
        }
        // The baseline always moves to the new value, so a pickup followed by a use is still
        // detected.
        nitros = amount;
    }

    public override void InitializeCondition()
    {
        _used = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        // The baseline is read before subscribing, so the first event is compared against it.
        nitros = _ship.ShipMovement.mode.Nitros;
        _ship.ShipMovement.mode.NitroAmountEvent += NitroAmmountChanged;
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[2].SetActive(true);
    }

    public override void FinalizeCondition()
    {
        _ship.ShipMovement.mode.NitroAmountEvent -= NitroAmmountChanged;
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[2].SetActive(false);
    }

    public override bool IsConditionFulfill()
    {
        return _used;
    }

}
