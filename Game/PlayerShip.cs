using UnityEngine;

/// <summary>
/// The player's ship: driven by the settings' control scheme through the race HUD, followed by the
/// race camera, and collecting the small points of the race.
/// </summary>
public class PlayerShip : Ship
{
	public delegate void SmallPointsHandler(int points);
	public SmallPointsHandler SmallPointsEvent;

	public int criticalHealthLevel = 25;

	private HUD hud;
	private RaceCamera cam;
	private int smallPoints;
	private float smallPointsMultiplier = 1f;

	public PlayerShip()
	{
		isPlayer = true;
	}

	/// <summary>
	/// The race HUD: the control scheme reads its buttons from it.
	/// </summary>
	public HUD Hud
	{
		get { return hud; }
		set
		{
			hud = value;
			if (control != null && hud != null)
				control.setHud(hud);
			if (hud != null)
				hud.setPlayer(this);
		}
	}

	public RaceCamera Cam
	{
		get
		{
			if (cam == null)
				cam = (RaceCamera)FindObjectOfType(typeof(RaceCamera));
			return cam;
		}
	}

	public Movement shipMovement
	{
		get { return ShipMovement; }
	}

	public override void init(DifficultLevel dl)
	{
		base.init(dl);
		// Each race is a new run for the kills the serial killer achievement counts.
		GameManager.Instance.AchievementManager.SerialKiller.CurrentKilled = 0;
		if (dl != null && dl.playerArmorMultiplier > 0)
			ShipEnergy.ArmorMultiplier *= dl.playerArmorMultiplier;
		if (hud != null)
			control.setHud(hud);
		if (Cam != null)
		{
			Cam.setFollowedObject(transform);
			ShipMovement.mode.MovementChangeEvent += Cam.changeFov;
		}
		ShipMovement.mode.MovementChangeEvent += delegate(MovementSpeedMode.MovementType movement)
		{
			if (movement == MovementSpeedMode.MovementType.NITRO)
				GameManager.Instance.AchievementManager.Nitroglycerine.Used++;
		};
		// Destroyed, the player gets the respawn panel (with its quick respawn offer) until the
		// ship is back.
		ShipEnergy.OnHealthEvent += delegate(int currentHP)
		{
			if (hud == null)
				return;
			ShowCriticalLevelEffects(currentHP > 0 && currentHP <= criticalHealthLevel);
			if (currentHP <= 0 && !ShipEnergy.ForceHPMode)
			{
				hud.ShowRespawnPanel();
				hud.RespawnPanel.ShowRespawnPanel();
			}
		};
		ShipEnergy.respawns.RespawnEvent += delegate
		{
			if (hud != null)
				hud.HideRespawnPanel();
		};
	}

	public override void DestroyedEnemyShip(Ship enemy, string weaponName)
	{
		base.DestroyedEnemyShip(enemy, weaponName);
		GameManager.Instance.AchievementManager.Gunman.KilledEnemies++;
		GameManager.Instance.AchievementManager.Hector.KilledEnemies++;
		GameManager.Instance.AchievementManager.SerialKiller.CurrentKilled++;
	}

	public int SmallPoints
	{
		get { return smallPoints; }
	}

	public float SmallPointsMultiplier
	{
		get { return smallPointsMultiplier; }
		set { smallPointsMultiplier = value; }
	}

	/// <summary>
	/// Points picked up in the race count with the ship's multiplier.
	/// </summary>
	public void addSmallPoints(int points)
	{
		int added = Mathf.RoundToInt(points * smallPointsMultiplier);
		smallPoints += added;
		if (SmallPointsEvent != null)
			SmallPointsEvent(smallPoints);
	}

	/// <summary>
	/// The HUD's health bar flashes while the ship is nearly destroyed.
	/// </summary>
	public void ShowCriticalLevelEffects(bool show)
	{
		if (hud != null)
			hud.ShowCriticalLevel(show);
	}
}
