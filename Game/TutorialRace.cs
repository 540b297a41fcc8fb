using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial: the player and the tutorial's enemies on the grid, where the tutorial's tasks
/// may put them back (StartingPositions); the tutorial manager runs the tasks once the race starts.
/// </summary>
[Serializable]
public class TutorialRace : ARace
{
	private Dictionary<Ship, int> startingPositions = new Dictionary<Ship, int>();

	public TutorialRace()
	{
		lapPerRace = 1;
		difficultLevel = new DifficultLevel();
	}

	/// <summary>
	/// Where each ship stood at the start.
	/// </summary>
	public Dictionary<Ship, int> StartingPositions
	{
		get { return startingPositions; }
	}

	public override void init(ShipStartPosition shipsRoot)
	{
		OnInit();
		ShipsRoot = shipsRoot;
		shipsRoot.ClearPositionCheck();
		PositionChecker = new RacePositionChecker();
		startingPositions.Clear();

		player = (PlayerShip)GameManager.Instance.dummy.player.initCurrentShip();
		foreach (RacerProfile enemy in ((TutorialModel)GameManager.Instance.CurrentModel).tutorialEnemies)
			place(enemy.initCurrentShip());
		place(player);

		ships = shipsRoot.GetComponentsInChildren<Ship>();
		foreach (Ship s in ships)
			s.init(difficultLevel);
		Race.setRaceRuleReady(true);
		Race.PlayerHudReady += HandlePlayerHudReady;
	}

	private void place(Ship ship)
	{
		int index = shipsRoot.firstFreePosition();
		if (index < 0)
			return;
		shipsRoot.setElementToPosition(index, ship);
		startingPositions[ship] = index;
	}

	private void HandlePlayerHudReady(object sender, EventArgs e)
	{
		Race.PlayerHudReady -= HandlePlayerHudReady;
		player.Hud.shipsAmountLabel.setText<int>(getShipCount());
		player.Hud.allLapsLabel.setText<int>(lapPerRace);
	}

	public override void start()
	{
		foreach (Ship s in ships)
			s.start();
		GameManager.Instance.TutorialManager.StartTutorial();
	}

	/// <summary>
	/// The tutorial ends through its tasks (or quitTutorial), not at the line.
	/// </summary>
	public override void endRace()
	{
		quitTutorial();
	}

	/// <summary>
	/// Stops the ships and lets time run again, before the tutorial model goes back to the menu.
	/// </summary>
	public void quitTutorial()
	{
		KEEP_PAUSING = false;
		Time.timeScale = 1f;
		if (ships == null)
			return;
		foreach (Ship s in ships)
		{
			if (s != null)
				s.stop();
		}
		if (OnEndRaceEvent != null)
			OnEndRaceEvent();
	}

	public override string[] getQuickShopFilters()
	{
		return new string[0];
	}
}
