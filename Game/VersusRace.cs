using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A race against the computer over a number of laps, won by finishing first. With an enemy
/// profile it is one against one (the career's versus race); without one, computer enemies fill
/// the starting grid.
/// </summary>
[Serializable]
public class VersusRace : ARace
{
	private RacerProfile enemy;

	public VersusRace(int laps, DifficultLevel difficultLevel, RacerProfile enemy)
	{
		lapPerRace = laps;
		this.difficultLevel = difficultLevel;
		this.enemy = enemy;
	}

	/// <summary>
	/// The enemies take the front of the grid and the player the first place behind them.
	/// </summary>
	public override void init(ShipStartPosition shipsRoot)
	{
		beginInit(shipsRoot, new RacePositionChecker());
		int enemyIndex = 0;
		if (enemy != null)
		{
			addEnemy(enemy.initCurrentShip(), enemyIndex++);
		}
		else
		{
			while (enemyIndex < shipsRoot.Count - 1)
				addEnemy(GetRandomEnemy(difficultLevel).initCurrentShip(), enemyIndex++);
		}
		shipsRoot.setElementToFirstFreePosition(player);

		endInit(s => { });
	}

	/// <summary>
	/// An enemy's start nitro comes from the track's settings for its index.
	/// </summary>
	private void addEnemy(Ship ship, int enemyIndex)
	{
		ATrackComponent track = GameManager.Instance.CurrentModel.CurrentTrackComponent;
		ATrackComponent.StartRaceNitroSpeedup nitroSettings = track.EnemyStartNitroSettings == null ? null : track.EnemyStartNitroSettings.FirstOrDefault(spd => spd.EnemyIndex == enemyIndex);
		if (nitroSettings != null)
			ship.ShipMovement.StartNitroTime = nitroSettings.NitroSpeedUpTime;
		shipsRoot.setElementToFirstFreePosition(ship);
	}

	protected override void hudReady()
	{
		foreach (Ship s in ships)
			player.Hud.EnemyInfoController.AddInfo(s);
	}

	public override void start()
	{
		startArmed();
	}

	/// <summary>
	/// Reaching lap lapPerRace+1 is the finish: that ship's time stops. The player's finish ends
	/// the race.
	/// </summary>
	public override void lapChanged(int lap, Ship ship)
	{
		if (lap == lapPerRace + 1)
			ship.Stats.IsRaceCompleted = true;
		else if (lap > 1)
			ShowDifferenceInTimes(ship);
		if (ship == player)
			playerLapChanged(lap);
	}

	/// <summary>
	/// Everybody stops where they are; the places are final, the summary (whose total adds the
	/// race's points to the balance before the prizes) leads back to the menu, and the mode pays
	/// the prizes.
	/// </summary>
	public override void endRace()
	{
		finishRace(Race.ForceUpdateShipPositionsAndUpdateOnHUD);
		player.Hud.EnemyInfoController.HideInfos();
		if (enemy != null && player.Stats.Place == 1)
			beaten(enemy.name);
		player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
		GameManager.Instance.CurrentModel.checkScore();
	}

	/// <summary>
	/// Winning one against one counts for that enemy's achievement.
	/// </summary>
	private static void beaten(string enemyName)
	{
		AchievementManager achievements = GameManager.Instance.AchievementManager;
		switch (enemyName)
		{
			case "Duke": achievements.BeatDuke.BeatedDuke = true; break;
			case "Force": achievements.BeatForce.BeatedForce = true; break;
			case "Gizmo": achievements.BeatGizmo.BeatedGizmo = true; break;
			case "Katana": achievements.BeatKatana.BeatedKatana = true; break;
			case "Luna": achievements.BeatLuna.BeatedLuna = true; break;
			case "Nerd": achievements.BeatNerd.BeatedNerd = true; break;
			case "Shadow": achievements.BeatShadow.BeatedShadow = true; break;
			case "Spark": achievements.BeatSpark.BeatedSpark = true; break;
			case "Swan": achievements.BeatSwan.BeatedSwan = true; break;
			case "Switch": achievements.BeatSwitch.BeatedSwitch = true; break;
		}
	}

	public override string[] getQuickShopFilters()
	{
		return ALL_QUICKSHOP_ITEMS;
	}
}
