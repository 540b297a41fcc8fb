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
		beginInit(shipsRoot, FinalPositionchecker);
		DestructionsPerShip.Clear();
		// The enemies take the grid but its last place, the player's.
		int free;
		while ((free = shipsRoot.firstFreePosition()) >= 0 && free < shipsRoot.Count - 1)
			shipsRoot.setElementToFirstFreePosition(GetRandomEnemy(difficultLevel).initCurrentShip());
		shipsRoot.setElementToFirstFreePosition(player);

		endInit(s =>
		{
			DestructionsPerShip.Add(s, 0);
			// Every racer starts armed, as in the online destruction race.
			s.ShipFight.gun.Ammo += 100;
			s.ShipFight.rockets.Ammo += 6;
		});
	}

	protected override void hudReady()
	{
		foreach (Ship s in ships)
		{
			player.Hud.DestructionRaceSumUp.Add(s);
			player.Hud.EnemyInfoController.AddInfo(s);
		}
		player.Hud.DestructionRaceSumUp.Refresh();
	}

	public override void start()
	{
		startArmed();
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
			playerLapChanged(lap);
	}

	public override void endRace()
	{
		finishRace(Race.ForceUpdateShipPositionsAndUpdateOnHUD);
		player.Hud.EnemyInfoController.HideInfos();
		player.Hud.DestructionRaceSumUp.Refresh();
		GameManager.Instance.CurrentModel.checkScore();
		player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
	}

	public override string[] getQuickShopFilters()
	{
		return ALL_QUICKSHOP_ITEMS;
	}
}
