using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A racer on the track: its Movement, Energy and Fight, its race stats and its sounds. A plain Ship
/// is driven by the computer (ControlFactory gives it an AiControl); PlayerShip and GhostShip
/// derive from it.
/// </summary>
public class Ship : MonoBehaviour, IDestructable
{
	public bool isPlayer = false;
	public bool isGhost = false;
	public bool isStarted = false;

	protected Movement shipMovement;
	protected Energy shipEnergy;
	protected Fight shipFight;
	protected ShipStats stats;
	protected IControl control;

	private Dictionary<AudioClip, AudioSource> loopSources = new Dictionary<AudioClip, AudioSource>();
	private AudioSource singleSource;

	public Ship()
	{
		stats = new ShipStats(this);
	}

	void Awake()
	{
		shipMovement = GetComponent<Movement>();
		shipEnergy = GetComponent<Energy>();
		shipFight = GetComponent<Fight>();
		if (shipMovement != null)
			shipMovement.parent = this;
		if (shipFight != null)
			shipFight.setOwner(this);
		if (shipEnergy != null)
			shipEnergy.IsPlayer = isPlayer;
	}

	void Start()
	{
		GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
		soundSwitch(GameManager.Instance.settings.IsSoundOn);
	}

	/// <summary>
	/// Called by the race rules once every racer is placed: sounds, the driver and the difficulty.
	/// A computer ship gets its speed modifier and the difficulty's speed change, armor and
	/// steering sensitivity.
	/// </summary>
	public virtual void init(DifficultLevel dl)
	{
		if (shipMovement != null)
			shipMovement.InitAudio();
		control = ControlFactory.createControlScheme(this);
		if (isPlayer)
			return;
		if (shipMovement != null)
		{
			// The computer keeps its pace to the player's (AiSpeedModifier).
			var speedModifier = gameObject.AddComponent<AiSpeedModifier>();
			speedModifier.Ship = this;
			speedModifier.ShipMovment = shipMovement;
		}
		if (dl == null)
			return;
		if (shipMovement != null)
			shipMovement.mode.maxSpeed += dl.aiSpeedValueChanger;
		if (shipEnergy != null && dl.aiArmorMultiplier > 0)
			shipEnergy.ArmorMultiplier *= dl.aiArmorMultiplier;
		control.Sensitivity = dl.aiSensitivity;
	}

	public virtual void start()
	{
		isStarted = true;
		stats.LapTime.Add(Time.timeSinceLevelLoad);
		if (shipMovement != null)
		{
			shipMovement.engineSoundRestart();
			if (shipMovement.StartNitroTime > 0)
				shipMovement.NitroStart();
		}
	}

	public virtual void stop()
	{
		isStarted = false;
		if (shipFight != null)
			shipFight.stopShooting();
	}

	/// <summary>
	/// Back at the place the RespawnHolder recorded, facing the way it faces now, standing still.
	/// </summary>
	public virtual void respawn()
	{
		transform.position = shipEnergy.respawns.RespawnPosition;
		if (shipMovement != null)
			shipMovement.Reset();
	}

	/// <summary>
	/// Each frame a started ship counts its race time and follows its driver; a destroyed ship
	/// waits for its respawn.
	/// </summary>
	protected virtual void Update()
	{
		if (!isStarted)
			return;
		if (!stats.IsRaceCompleted)
			stats.TotalTime += Time.deltaTime;
		if (control == null)
			return;
		if (shipEnergy != null && shipEnergy.respawns.IsDestroyed)
		{
			if (control.quickRespawn())
				shipEnergy.respawns.quickRespawn();
			return;
		}
		drive();
	}

	private void drive()
	{
		if (shipMovement != null)
		{
			if (stats.LastCheckpoint != null)
			{
				// The route to the next checkpoint: the computer heads for it, the player's steering
				// fades as the ship turns away from it (Movement.turn).
				shipMovement.Origin = stats.LastCheckpoint.transform.position;
				shipMovement.Direction = stats.LastCheckpoint.NextCheckpoint.transform.position;
			}
			shipMovement.moveForward(control.accelerating() ? 1f : 0f);
			shipMovement.turn(control.turning());
			if (control.braking())
				shipMovement.braking();
			if (control.usingNitro() && shipMovement.mode.MType == MovementSpeedMode.MovementType.NORMAL)
				shipMovement.nitro();
		}
		if (shipEnergy != null && control.shield())
			shipEnergy.useShield();
		if (shipFight != null)
			shipFight.fire(control.usingGun(), control.usingRockets(), control.usingMine());
	}

	protected virtual void OnDestroy()
	{
		if (GameManager.Instance != null)
			GameManager.Instance.settings.OnSoundSwitchEvent -= soundSwitch;
	}

	/// <summary>
	/// Credits a kill made with one of this ship's weapons (the target may be gone already).
	/// </summary>
	public virtual void DestroyedEnemyShip(Ship enemy, string weaponName)
	{
		stats.Frag++;
		ARace race = GameManager.Instance.CurrentModel.RaceRules;
		if (race != null)
			race.shipFraged(stats.Frag, this);
	}

	private void soundSwitch(bool isOn)
	{
		if (audio != null)
			audio.mute = !isOn;
		if (singleSource != null)
			singleSource.mute = !isOn;
		foreach (var source in loopSources.Values)
			source.mute = !isOn;
	}

	#region sounds

	public void playEngineSound(AudioClip clip, float volume)
	{
		if (audio == null || clip == null)
			return;
		audio.clip = clip;
		audio.volume = volume;
		audio.loop = true;
		audio.Play();
	}

	public void playSingleSound(AudioClip clip, float volume)
	{
		if (clip == null)
			return;
		if (singleSource == null)
		{
			singleSource = gameObject.AddComponent<AudioSource>();
			singleSource.mute = !GameManager.Instance.settings.IsSoundOn;
		}
		singleSource.clip = clip;
		singleSource.volume = volume;
		singleSource.Play();
	}

	public void playLoopSound(AudioClip clip, float volume)
	{
		if (clip == null)
			return;
		AudioSource source;
		if (!loopSources.TryGetValue(clip, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.loop = true;
			source.mute = !GameManager.Instance.settings.IsSoundOn;
			loopSources[clip] = source;
		}
		source.volume = volume;
		if (!source.isPlaying)
			source.Play();
	}

	public void stopLoopSound(AudioClip clip)
	{
		AudioSource source;
		if (clip != null && loopSources.TryGetValue(clip, out source))
			source.Stop();
	}

	public void playBonusRing()
	{
		playSingleSound(PoolManager.Instance.getSound("bonus_ring"), PoolManager.Instance.bonusTakedVoiceVol);
	}

	#endregion

	#region IDestructable

	public int HP
	{
		get { return shipEnergy != null ? shipEnergy.HP : 0; }
	}

	public void takeDamage(IDestroyer damager)
	{
		if (shipEnergy != null)
			shipEnergy.takeDamage(damager);
	}

	public void aim(Ship _aimer, bool isAimed)
	{
		if (shipEnergy != null)
			shipEnergy.aim(_aimer, isAimed);
	}

	public bool isAimable()
	{
		return shipEnergy != null && !shipEnergy.respawns.IsDestroyed;
	}

	public Transform getTransform()
	{
		return transform;
	}

	#endregion

	public Movement ShipMovement
	{
		get { return shipMovement; }
	}

	public Energy ShipEnergy
	{
		get { return shipEnergy; }
	}

	public Fight ShipFight
	{
		get { return shipFight; }
	}

	public ShipStats Stats
	{
		get { return stats; }
	}
}
