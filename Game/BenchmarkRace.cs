/*
 * Sets up and runs a benchmark race. The player goes in grid slot 1 and the enemy profiles fill
 * the later slots, cycling through the list. Every ship is initialised with the race difficulty,
 * and a loading screen is shown whose bar is driven by a new Benchmark object. Once the player's
 * HUD is ready, the quick shop is shut the first time it opens and the HUD's UI camera is turned
 * off. start and endRace only start or stop the ships, and endRace raises the end event first.
 */
using System.Linq;
using UnityEngine;

public class BenchmarkRace : ARace
{
	public override void init (ShipStartPosition shipsRoot)
	{
		this.PositionChecker = new RacePositionChecker();
		
		this.player = (PlayerShip) GameManager.Instance.dummy.player.initCurrentShip();
		
		shipsRoot.setElementToPosition(1, this.player); 
		
		// Slot 1 already holds the player, so enemies fill slots 2 through Length-1.
		for (int i = 2; i < shipsRoot.positions.Length; i++)
		{
			// The modulo wraps the enemy list, so with 3 enemies, slots 2..6 get enemies
			// 0,1,2,0,1. At least one enemy is needed, because a zero count makes the modulo
			// throw.
			RacerProfile enemyProfile = GameManager.Instance.singlePlayer.Enemies[(i-2) % GameManager.Instance.singlePlayer.Enemies.Count()];
			Ship enemy = enemyProfile.initCurrentShip();
	
			shipsRoot.setElementToPosition(i, enemy);     
		}
    	
		// The ships are read back from the grid's children after placement, so the array holds the
		// player and every enemy.
		this.ships = shipsRoot.GetComponentsInChildren<Ship>();
		
		foreach(Ship ship in ships)
		{
			ship.init(difficultLevel);
		}
		
		GameObject loadingGO = (GameObject) Object.Instantiate(GameManager.Instance.LoadingScreenPrefab);
		LoadingScreen loadingScreen = loadingGO.GetComponent<LoadingScreen>();
		loadingScreen.ShowLoader(true);
		
		// The GameObject constructor adds the Benchmark component, which is then given the loading
		// screen's bar to report progress on.
		var benchGo = new GameObject("_Benchmark", new [] {typeof(Benchmark)});
		loadingScreen.ShowBenchmarkLabel();
		benchGo.GetComponent<Benchmark>().ProgressBar = loadingScreen.LoadingBar;
		
		LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
	}

    void HandlePlayerHudReady (object sender, System.EventArgs e)
    {
        this.player.Hud.QuickShop.OnShowChangeEvent += ForceQuickshopToClose;
        
        UICamera uicam = player.Hud.GetComponentInChildren<UICamera>();
        
        uicam.enabled = false;
    }

    /// <summary>
    /// Closes the quickshop right after it was opened
    /// </summary>
    /// <param name="show">
    /// If set to <c>true</c> quickshop is open.
    /// </param>
    private void ForceQuickshopToClose(bool show)
    {
        // The handler removes itself before hiding the shop, so only the first opening is forced
        // closed.
        if (show)
        {
            LevelLoader.Instance.QuickShop.OnShowChangeEvent -= ForceQuickshopToClose;
            LevelLoader.Instance.QuickShop.Show = false;
        }
    }

	public override void start()
	{
		foreach(Ship ship in ships)
		{
			ship.start();
		}
    }
    
	public override void endRace()
	{
		if (OnEndRaceEvent != null)
		{
			OnEndRaceEvent();
		}

		foreach(Ship ship in ships)
		{
			ship.stop();
		}
	}
	
	public override string[] getQuickShopFilters ()
	{
		return new string[0];
	}
}
