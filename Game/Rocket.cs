/*
 * A homing, ground-following projectile. Each physics step it raycasts down to the Ground layer,
 * pushes itself toward floatingHeight above the surface, aligns its heading with the slope and,
 * when it has an aimable target (or any target in multiplayer), steers at it. A non-ground
 * collision damages the first destructible component hit, credits a kill to the owner, may report
 * the hit to the multiplayer game, spawns an explosion and destroys the rocket; MultiDestroy runs
 * the same damage step directly on a given target.
 */
using System.Linq;
using UnityEngine;
using System;

public class Rocket : MonoBehaviour, IDestroyer
{
    const string weaponName = "rocket";
    public string groundTag = "Ground";
	
	public float floatingHeight = 2.0f;
	public float floatingForceMultiplier = 2.0f;
	public float engineForceMultiplier = 10.0f;
	public float maxSpeed = 300.0f;
	protected Vector3 forwardForce;
	protected Vector3 floatingForce;
	protected Vector3 groundNormal;
	protected IDestructable target;
    protected Ship owner;
    private float damage = 1.0f;
    private bool aimedByPlayer;
    private bool isMulti;
    public string ExplosionObjectName = "explosion";

    public event EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;

	void Start () {
		groundNormal = transform.up;
		// The rocket removes itself after 10 seconds even if it never hits anything.
		Destroy(gameObject, 10f);
        isMulti = GameManager.Instance.multiplayer.IsActive &&
                  !(GameManager.Instance.CurrentModel is TutorialModel);
    }
	
	void FixedUpdate() {
		// Get the height of the terrain beneath it
		float relativeHeight = 0;

		RaycastHit hit;
        Vector3 flyDirection = transform.forward;
        // Bit mask with only the Ground layer set, so the ray ignores all other layers.
        int layermask = 1 << LayerMask.NameToLayer("Ground");
		if (Physics.Raycast(transform.position, - groundNormal, out hit, 20, layermask))
        {
            if (hit.transform.tag == groundTag)
            {
                groundNormal = hit.normal;
                // Height error as a fraction of floatingHeight, clamped to ±1 and doubled under 2
                // units; e.g. floatingHeight 2 and a hit 1 unit below give 0.5, doubled to 1, a
                // force of 2 × 10 × 1 = 20 along the normal, while a hit 3 units below gives −0.5
                // and pulls down.
                relativeHeight = Mathf.Clamp((floatingHeight - hit.distance) / floatingHeight, -1f, 1f);
                if (hit.distance < 2)
                    relativeHeight *= 2;
                // floatingForce is a field and is not reset when the ray misses, so the last lift
                // keeps being applied.
                floatingForce = groundNormal * floatingForceMultiplier * engineForceMultiplier * relativeHeight;

                // The cross of right and the surface normal is the forward direction along the
                // slope.
                flyDirection = Vector3.Cross(transform.right, groundNormal).normalized;
            }
            else
            {
                flyDirection = transform.forward;
            }
		}
        else
        {
            flyDirection = transform.forward;
        }

        //if hittted target exists
        if (target != null && owner != null)
        {
            if (target.isAimable() || isMulti)
            {
                if (target.getTransform() != owner.transform)
                {
                    // Aims at the target's position nudged one physics step along its forward
                    // axis.
                    flyDirection =
                        (target.getTransform().position + target.getTransform().forward * Time.fixedDeltaTime) -
                        transform.position;
                    flyDirection = flyDirection.normalized;
                } 
            }
        }

        // Rotate the projectile to face the forward direction
		transform.rotation = Quaternion.LookRotation(flyDirection, groundNormal);
		
		// finally apply the processed forces to the rigidbody
        forwardForce = flyDirection * maxSpeed * engineForceMultiplier;
		rigidbody.AddForce(floatingForce+forwardForce, ForceMode.Force);
	}

    public void MultiDestroy(IDestructable target)
    {
        // The collider is disabled first so OnCollisionEnter cannot apply a second hit before the
        // deferred Destroy.
        collider.enabled = false;
        Target = target;
        var helt = Target.HP;
        Target.takeDamage(this);
        if (DealtDamadgeEvent != null)
            DealtDamadgeEvent(this, new DamadgeDealtEventArgs(Target));
        var hitShip = Target.getTransform().GetComponent<Ship>();
        if (helt > 0 && Target.HP <= 0)
        {
            if (Owner != null && hitShip != null)
            {
                Owner.DestroyedEnemyShip(hitShip, weaponName);
            }
        }
        Destroy(gameObject);
    }

	void OnCollisionEnter(Collision other){
		// Ground-tagged collisions are ignored and the rocket keeps flying.
		if(other.transform.tag != groundTag){
            Component[] returned = other.transform.GetComponents<MonoBehaviour>();
            foreach (Component ret in returned)
            {
                if (ret is IDestructable)
                {
                    var helt = ((IDestructable)ret).HP;
                    ((IDestructable)ret).takeDamage(this);
                    if (DealtDamadgeEvent != null)
                    DealtDamadgeEvent(this, new DamadgeDealtEventArgs((IDestructable)ret));
                    var hitShip = ret.GetComponent<Ship>();
                    if (helt > 0 && ((IDestructable) ret).HP <= 0)
                    {
                        if (Owner != null && hitShip != null)
                        {
                            Owner.DestroyedEnemyShip(hitShip, weaponName);
                        }
                    }
                    // The hit is sent only by the rocket of the local, non-AI player ship that
                    // owns it, found among the multiplayer objects.
                    if (isMulti && hitShip != null && Owner!=null && Owner.ShipEnergy.IsPlayer)
                    {
                        var multishipme = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.FirstOrDefault(multiObj =>
                           multiObj is MultiplayerShip && ((MultiplayerShip) multiObj).Ship == Owner);
                        if (multishipme != null && ((MultiplayerShip)multishipme).IsMyObject && !((MultiplayerShip)multishipme).IsAi)
                        {
                            ((MultiplayerShip) multishipme).SendRocketHit(hitShip);
                        }
                    }
                    // Only the first destructible component on the hit object is damaged.
                    break;
                }
            }
		    var effect = PoolManager.Instance.spawnEffect(ExplosionObjectName);
		    if (effect != null)
		    {
		        effect.transform.position = transform.position;
		        effect.transform.rotation = transform.rotation;
                effect.play();
		    }

		    Destroy(gameObject);
		} 
	}

	#region IDestroyer implementieren

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public IDestructable Target
    {
        get { return target; } 
        set { target = value;}
    }

    public Ship Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public bool AimedByPlayer
    {
        get { return aimedByPlayer; }
        set { aimedByPlayer = value; }
    }

    #endregion	
}
