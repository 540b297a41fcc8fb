/*
 * Marks a tutorial step done when a hit from the player's gun alone leaves a non-mine target at HP
 * zero or below. InitializeCondition hooks the gun's damage event, places an arrow above the first
 * enemy ship and shows HUD tutorial arrow 0; FinalizeCondition reverses all three.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class KillWithGun: TutorialCondition
{
    [NonSerialized]
    PlayerShip _ship;

    [NonSerialized]
    bool _killed;
    [NonSerialized]
    Ship[] _enemies;



    public override void InitializeCondition()
    {
        _killed = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

        _ship.ShipFight.gun.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        // Element 0 of this list gets the arrow; at least one non-player ship must exist.
        _enemies = UnityEngine.Object.FindObjectsOfType<Ship>().Where((Ship ship) =>
        {
            return !(ship is PlayerShip);
        }).ToArray();
        TutorialArrow arrow = UnityEngine.Object.Instantiate(GameManager.Instance.TutorialManager.tutArrow) as TutorialArrow;
        arrow.transform.parent = _enemies[0].transform;
        // Zeroing the local rotation lines the arrow up with the enemy whatever rotation the
        // prefab copy had.
        arrow.transform.localEulerAngles = Vector3.zero;
        arrow.transform.localPosition = Vector3.up*3;
        // HUD arrow slot 0 belongs to this step; FinalizeCondition switches the same slot off.
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[0].SetActive(true);
    }

    public override bool IsConditionFulfill()
    {
        return _killed;
    }

    void HandleDealtDamadgeEvent (object sender, DamadgeDealtEventArgs e)
    {
        // Mines are not counted as kills.
        if(e.Target is TrackMine)
        {
            return;
        }
        // Kill test: the target's HP is at or below zero after this hit.
        if(e.Target.HP <= 0)
        {
            _killed = true;
        }
    }
    public override void FinalizeCondition()
    {
        _ship.ShipFight.gun.DealtDamadgeEvent -= HandleDealtDamadgeEvent;

        var arrow = _enemies[0].gameObject.GetComponentInChildren<TutorialArrow>();
        if(arrow != null)
        {
            UnityEngine.Object.Destroy(arrow.gameObject);
        }
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.tutorialArrows[0].SetActive(false);
    }
}
