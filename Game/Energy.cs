using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ship's health and shields. Damage is divided by the armor multiplier and ignored while a
/// shield is up; at zero health the model is destroyed and the RespawnHolder brings it back.
/// </summary>
public class Energy : MonoBehaviour
{
	public delegate void HealthHandler(int currentHP);
	public HealthHandler OnHealthEvent;

	public delegate void ShieldAmountHandler(int amount);
	public ShieldAmountHandler ShieldAmountEvent;

	public delegate void AimingHandler(bool isAimed);
	public AimingHandler AimingEvent;

	public int maxHealth = 100;
	public float ArmorMultiplier = 1f;
	public float shieldTime = 5f;
	public string explosionEffect = "explosion";
	public Renderer[] DestroyableMeshes;
	public GameObject ShieldEffect;
	public RespawnHolder respawns = new RespawnHolder();

	/// <summary>
	/// Health set from outside (a remote ship): reaching zero does not destroy the model here.
	/// </summary>
	public bool ForceHPMode;

	private int hp;
	private int shields;
	private bool shieldOn;
	private List<Ship> aimers = new List<Ship>();

	void Awake()
	{
		hp = maxHealth;
		respawns.RespawnEvent += respawned;
	}

	void Start()
	{
		if (ShieldEffect != null)
			ShieldEffect.SetActive(false);
	}

	public bool IsPlayer { get; set; }

	public int HP
	{
		get { return hp; }
		set
		{
			hp = value;
			if (OnHealthEvent != null)
				OnHealthEvent(hp);
			if (hp <= 0 && !ForceHPMode)
				destroyModel();
		}
	}

	public int Shields
	{
		get { return shields; }
		set
		{
			shields = value;
			if (ShieldAmountEvent != null)
				ShieldAmountEvent(shields);
		}
	}

	public void takeDamage(IDestroyer damager)
	{
		if (shieldOn || respawns.IsDestroyed || damager.Owner == GetComponent<Ship>())
			return;
		HP -= Mathf.CeilToInt(damager.Damage / ArmorMultiplier);
	}

	/// <summary>
	/// Adds health up to maxHealth, so the maximum as amount fills it completely.
	/// </summary>
	public void addEnergy(int energy)
	{
		if (respawns.IsDestroyed)
			return;
		HP = Mathf.Min(maxHealth, hp + energy);
	}

	/// <summary>
	/// Raises a shield for shieldTime when one is left and none is up.
	/// </summary>
	public void useShield()
	{
		if (shieldOn || shields <= 0)
			return;
		Shields--;
		StartCoroutine(shielding());
	}

	private IEnumerator shielding()
	{
		shieldOn = true;
		if (ShieldEffect != null)
			ShieldEffect.SetActive(true);
		yield return new WaitForSeconds(shieldTime);
		shieldOn = false;
		if (ShieldEffect != null)
			ShieldEffect.SetActive(false);
	}

	/// <summary>
	/// The ship blows up where it is: its meshes hide, the death place is kept for the respawn and
	/// the countdown to it begins.
	/// </summary>
	public void destroyModel()
	{
		if (respawns.IsDestroyed)
			return;
		respawns.destroy(transform.position);
		foreach (var mesh in DestroyableMeshes)
		{
			if (mesh != null)
				mesh.enabled = false;
		}
		var effect = PoolManager.Instance.spawnEffect(explosionEffect);
		if (effect != null)
		{
			effect.transform.position = transform.position;
			effect.transform.rotation = transform.rotation;
			effect.play();
		}
		foreach (var aimer in aimers.ToArray())
		{
			if (aimer != null && aimer.ShipFight != null)
				aimer.ShipFight.aiming.RemoveFromAim(GetComponent<Ship>());
		}
		if (GameManager.Instance.GameDeployType == GameType.China)
			respawns.chinaRespawn();
		else
			StartCoroutine(respawns.respawning());
	}

	public void aim(Ship aimer, bool isAimed)
	{
		bool wasAimed = aimers.Count > 0;
		if (isAimed && !aimers.Contains(aimer))
			aimers.Add(aimer);
		if (!isAimed)
			aimers.Remove(aimer);
		if (wasAimed != aimers.Count > 0 && AimingEvent != null)
			AimingEvent(aimers.Count > 0);
	}

	private void respawned()
	{
		foreach (var mesh in DestroyableMeshes)
		{
			if (mesh != null)
				mesh.enabled = true;
		}
		HP = maxHealth;
		var ship = GetComponent<Ship>();
		if (ship != null)
			ship.respawn();
	}
}
