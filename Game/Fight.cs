using System.Collections;
using UnityEngine;

/// <summary>
/// A ship's weapons: the gun, the rocket launcher and the mine launcher, aimed through the
/// AimSystem trigger in front of the ship. Every shot takes one of its ammo.
/// </summary>
public class Fight : MonoBehaviour
{
	public delegate void AimHandler(IDestructable aim);
	public AimHandler OnAimEvent;

	public Gun gun = new Gun();
	public RocketLauncher rockets = new RocketLauncher();
	public MineLauncher mines = new MineLauncher();
	public AimSystem aiming;

	private Ship owner;
	private IDestructable lastAimed;
	private bool cooldown;
	private float nextGunShot;
	private bool rocketsHeld, mineHeld;

	public void setOwner(Ship ship)
	{
		owner = ship;
		gun.Owner = ship;
		rockets.Owner = ship;
		mines.Owner = ship;
	}

	public IDestructable LastAimed
	{
		get { return lastAimed; }
		set { lastAimed = value; }
	}

	/// <summary>
	/// The nearest aimable target in the aim trigger (never the ship itself); a change of target
	/// is told to both targets and to OnAimEvent.
	/// </summary>
	void Update()
	{
		if (aiming == null)
			return;
		IDestructable aim = aiming.getCurrentAim();
		if (aim != null && ReferenceEquals(aim, owner))
		{
			aiming.RemoveFromAim(aim);
			aim = aiming.getCurrentAim();
		}
		if (aim != null && !aim.isAimable())
			aim = null;
		if (aim == lastAimed)
			return;
		if (lastAimed != null)
			lastAimed.aim(owner, false);
		if (aim != null)
			aim.aim(owner, true);
		lastAimed = aim;
		if (OnAimEvent != null)
			OnAimEvent(aim);
	}

	/// <summary>
	/// Fires what the driver asks for while there is ammo and the start cooldown is over: the gun
	/// at its shot delay while held, a rocket or a mine once a press.
	/// </summary>
	public void fire(bool useGun, bool useRockets, bool useMine)
	{
		bool wasShooting = gun.IsWaitingForShot;
		gun.IsWaitingForShot = useGun && gun.Ammo > 0 && !cooldown;
		if (gun.IsWaitingForShot && !wasShooting)
			StartCoroutine(gun.particling());
		bool rocketPressed = useRockets && !rocketsHeld;
		bool minePressed = useMine && !mineHeld;
		rocketsHeld = useRockets;
		mineHeld = useMine;
		if (cooldown)
			return;
		if (useGun && gun.Ammo > 0 && Time.time >= nextGunShot)
		{
			nextGunShot = Time.time + gun.shotDelay;
			gun.Ammo--;
			gun.use(lastAimed);
			if (owner.isPlayer)
				GameManager.Instance.AchievementManager.Gunslinger.Used++;
		}
		if (rocketPressed && rockets.Ammo > 0)
		{
			rockets.Ammo--;
			rockets.use(lastAimed);
			if (owner.isPlayer)
				GameManager.Instance.AchievementManager.Rocketman.Used++;
		}
		if (minePressed && mines.Ammo > 0)
		{
			mines.Ammo--;
			mines.use(null);
			if (owner.isPlayer)
				GameManager.Instance.AchievementManager.MrDynamite.Used++;
		}
	}

	public void stopShooting()
	{
		gun.IsWaitingForShot = false;
	}

	/// <summary>
	/// No weapon fires for the mode's DontFireTime after the start.
	/// </summary>
	public void cooldownOnWeapons()
	{
		StartCoroutine(coolingDown());
	}

	private IEnumerator coolingDown()
	{
		cooldown = true;
		yield return new WaitForSeconds(GameManager.Instance.CurrentModel.DontFireTime);
		cooldown = false;
	}
}
