using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The single player destruction race: computer enemies fill the grid, every ship is armed, and
/// the places go by destroyed enemies when the player has driven the laps.
/// </summary>
[Serializable]
public class DestructionRace : ARace, IDestructionRace
{
	public Dictionary<Ship, int> DestructionsPerShip = new Dictionary<Ship, int>();
	Dictionary<Ship, int> IDestructionRace.DestructionsPerShip
	{
		get { return DestructionsPerShip; }
	}

	public DestructionRacePositionChecker FinalPositionchecker = new DestructionRacePositionChecker();
	DestructionRacePositionChecker IDestructionRace.FinalPositionchecker
	{
		get { return FinalPositionchecker; }
	}

	public DestructionRace()
	{
		lapPerRace = 3;
		difficultLevel = new DifficultLevel();
	}

	public override void init(ShipStartPosition shipsRoot)
	{
		OnInit();
		ShipsRoot = shipsRoot;
		shipsRoot.ClearPositionCheck();
		PositionChecker = FinalPositionchecker;
		DestructionsPerShip.Clear();

		player = (PlayerShip)GameManager.Instance.dummy.player.initCurrentShip();
		// The enemies take the grid but its last place, the player's.
		int free;
		while ((free = shipsRoot.firstFreePosition()) >= 0 && free < shipsRoot.Count - 1)
			shipsRoot.setElementToFirstFreePosition(GetRandomEnemies(difficultLevel).initCurrentShip());
		shipsRoot.setElementToFirstFreePosition(player);

		ships = shipsRoot.GetComponentsInChildren<Ship>();
		foreach (Ship s in ships)
		{
			DestructionsPerShip.Add(s, 0);
			s.Stats.LapChangeEvent += lapChanged;
			s.init(difficultLevel);
			// Every racer starts armed, as in the online destruction race.
			s.ShipFight.gun.Ammo += 100;
			s.ShipFight.rockets.Ammo += 6;
		}
		Race.setRaceRuleReady(true);
		Race.PlayerHudReady += HandlePlayerHudReady;
	}

	private void HandlePlayerHudReady(object sender, EventArgs e)
	{
		Race.PlayerHudReady -= HandlePlayerHudReady;
		player.Hud.shipsAmountLabel.setText<int>(getShipCount());
		player.Hud.allLapsLabel.setText<int>(lapPerRace);
		OnFinalLapEvent += player.Hud.showFinalLap;
		foreach (Ship s in ships)
		{
			player.Hud.DestructionRaceSumUp.Add(s);
			player.Hud.EnemyInfoController.AddInfo(s);
		}
		player.Hud.DestructionRaceSumUp.Refresh();
	}

	public override void start()
	{
		player.Hud.EnemyInfoController.ShowInfos();
		foreach (Ship s in ships)
		{
			s.start();
			s.ShipFight.cooldownOnWeapons();
		}
	}

	public override void shipFraged(int frag, Ship ship)
	{
		DestructionsPerShip[ship] = frag;
		Race.ForceUpdateShipPositionsAndUpdateOnHUD();
		player.Hud.DestructionRaceSumUp.Refresh();
	}

	public override void lapChanged(int lap, Ship ship)
	{
		if (lap == lapPerRace + 1)
			ship.Stats.IsRaceCompleted = true;
		if (ship == player)
		{
			if (lap == lapPerRace && lapPerRace != 1 && OnFinalLapEvent != null)
				OnFinalLapEvent();
			if (lap == lapPerRace + 1)
				endRace();
		}
	}

	public override void endRace()
	{
		player.Stats.IsRaceCompleted = true;
		Race.ForceUpdateShipPositionsAndUpdateOnHUD();
		stopShips();
		player.Hud.EnemyInfoController.HideInfos();
		player.Hud.DestructionRaceSumUp.Refresh();
		player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
		GameManager.Instance.CurrentModel.checkScore();
		player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
	}

	public override string[] getQuickShopFilters()
	{
		return ALL_QUICKSHOP_ITEMS;
	}
}
