/*
 * Spawns a rocket 10 units above and 6 ahead of the owner, snaps it to floatingHeight above the
 * ground when a Ground-layer ray within 20 units hits, gives it the owner's speed along its own
 * forward axis, copies damage, owner and aim flag, marks the target as aimed and raises UsedEvent
 * with the rocket.
 */
using UnityEngine;
using System;

[Serializable]
public class RocketLauncher : AWeapon
{
    public Rocket rocket;
    private bool aimedByPlayer;
    
    public override void use(IDestructable aim)
    {
        type = WeaponType.Rocket;
        playSound();
        Rocket r = (Rocket)UnityEngine.Object.Instantiate(rocket,
                              owner.transform.position + owner.transform.up * 10f + owner.transform.forward * 6.0f,
                              owner.transform.rotation);
        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(r.gameObject);
        // Place the projectile at height to not clip with terrain

        RaycastHit hit;
        int layermask = 1 << LayerMask.NameToLayer("Ground");
        if (Physics.Raycast(r.transform.position, -r.transform.up, out hit, 20, layermask))
        {
            Vector3 flyDirection = Vector3.Cross(r.transform.right, hit.normal);
            r.transform.rotation = Quaternion.LookRotation(flyDirection.normalized, hit.normal);
            r.transform.position = hit.point + hit.normal*r.floatingHeight;
        }

        r.Owner = owner;
        r.AimedByPlayer = aimedByPlayer;

        // Start the rocket at the same speed as the object that fired the rocket
        r.rigidbody.velocity = r.transform.forward * owner.rigidbody.velocity.magnitude;
        r.Damage = Damage;
        if (aim != null)
        {
            // Tells the target it is being aimed at by the owner before the rocket is given it as
            // Target.
            aim.aim(owner, true);
            r.Target = aim;
        }
        if (UsedEvent != null)
            UsedEvent(r);
    }


    public bool AimedByPlayer
    {
        get { return aimedByPlayer; }
        set { aimedByPlayer = value; }
    }
}
