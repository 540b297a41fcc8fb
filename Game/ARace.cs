using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * Clasa abstracta care gestioneaza comportamentul unei curse de orice tip.
 * 
 * Stocheaza informatii despre popularea masinilor intr-o cursa, despre dificultatea cursei, ce pregatiri pierd fi facute in fiecare mod, 
 * la intrarea in cursa, la iesire, la pauza etc
 * 
 */

/// <summary>
/// Abstract race.
/// </summary>
[System.Serializable]
public abstract class ARace
{
	public delegate void FinalLapHandler();

	public delegate void OnEndRaceHandler();
	
	// Race model retine informatii despre modelul selectat pentru aceasta cursa (example: Race mode -> 1 lap, fara arme, 6 m depasit, etc)
	public AModeModel	raceModel;

	/// <summary>
	/// The pause state changed event.
	/// </summary>
	public Action<bool> pauseStateChangedEvent;

	/// <summary>
	/// The on end race event => pentru player.
	/// </summary>
	public OnEndRaceHandler OnEndRaceEvent;
	
	/// <summary>
	/// The on final lap event.
	/// </summary>
   	public FinalLapHandler OnFinalLapEvent;
	
	public Race Race;
	
	protected static string[] ALL_QUICKSHOP_ITEMS = new string[] {
		"rockets", "ammo", "mines", "nitros", "shields", "quick respawns","1","2","3","4","ios1","ios2","ios3","ios4","world1","world2","world3","world4","world5","world6","world7","ex01","ex02","ex03"
	};

    /// <summary>
    /// This is the full list without rockets, ammo, mines and "ex03".
    /// </summary>
    protected static string[] NO_WEAPON_QUICKSHOP_ITEMS = new string[]
    {
        "nitros", "shields", "quick respawns","1","2","3","4","ios1","ios2","ios3","ios4","world1","world2","world3","world4","world5","world6","world7","ex01","ex02"
    };
	
	protected int lapPerRace = 1;
	protected bool countBeforeRace = true;
	
	protected Ship[] ships;
	protected PlayerShip player;
	protected DifficultLevel difficultLevel;
	protected ShipStartPosition shipsRoot;
	
	protected List<int> choosenIdx = new List<int>();

	//	This is a static variable to avoid closing/opening time every multiplayer race. 
	public static bool KEEP_PAUSING = false;
	private float lastLapBestTime;

	public abstract void init(ShipStartPosition shipsRoot);
	
	public virtual void lapChanged(int lap, Ship ship)
    {
    }
    
	
	public virtual void shipFraged(int frag, Ship ship)
    {
    }
    
	public virtual void MakeMaster()
	{
	}
	public virtual void DisconnectedFromServer()
	{
		
	}

    public abstract void start();

	public virtual void AllPlayersReady()
	{
	}

	public virtual void PlayerDisconnected(int playerId)
	{
	}

	public virtual void PlaceConfirmed()
	{
	}

    public abstract void endRace();
	
	public abstract string[] getQuickShopFilters();

	/// <summary>
	/// The rules take the grid, whose places the checker keeps, and the player's ship is made.
	/// </summary>
	protected void beginInit(ShipStartPosition shipsRoot, RacePositionChecker checker)
	{
		OnInit();
		ShipsRoot = shipsRoot;
		shipsRoot.ClearPositionCheck();
		PositionChecker = checker;
		player = (PlayerShip)GameManager.Instance.dummy.player.initCurrentShip();
	}

	/// <summary>
	/// The ships on the grid report their laps and take the race's difficulty, then prepare; the race
	/// may start, and the HUD shows the ships and the laps once the player's is ready.
	/// </summary>
	protected void endInit(Action<Ship> prepare)
	{
		ships = shipsRoot.GetComponentsInChildren<Ship>();
		foreach (Ship s in ships)
		{
			s.Stats.LapChangeEvent += lapChanged;
			s.init(difficultLevel);
			prepare(s);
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
		hudReady();
	}

	/// <summary>
	/// What a kind of race adds to the HUD once it is ready.
	/// </summary>
	protected virtual void hudReady()
	{
	}

	/// <summary>
	/// The enemies' infos show, and every ship sets off with its weapons cooling down.
	/// </summary>
	protected void startArmed()
	{
		player.Hud.EnemyInfoController.ShowInfos();
		foreach (Ship s in ships)
		{
			s.start();
			s.ShipFight.cooldownOnWeapons();
		}
	}

	/// <summary>
	/// The player's last lap is announced, and crossing the line after it ends the race.
	/// </summary>
	protected void playerLapChanged(int lap)
	{
		if (lap == lapPerRace && lapPerRace != 1 && OnFinalLapEvent != null)
			OnFinalLapEvent();
		if (lap == lapPerRace + 1)
			endRace();
	}

	/// <summary>
	/// The player has finished and the places are made final (updatePlaces); every ship stops and no
	/// longer reports its laps, the final-lap notice is dropped, and the end of the race is announced
	/// and shown.
	/// </summary>
	protected void finishRace(Action updatePlaces)
	{
		player.Stats.IsRaceCompleted = true;
		updatePlaces();
		foreach (Ship s in ships)
		{
			s.Stats.LapChangeEvent -= lapChanged;
			s.stop();
		}
		OnFinalLapEvent -= player.Hud.showFinalLap;
		if (OnEndRaceEvent != null)
			OnEndRaceEvent();
		player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
	}
	
	public bool IsPaused
	{
		get
		{
			// Any time scale below 0.1 counts as paused, not just exactly 0.
			return Time.timeScale < 0.1f;
		}
	}
	
	protected void ShowDifferenceInTimes(Ship ship)
	{
		// Places are refreshed first, so the place checks below see the current order.
		Race.ForceCheckPlace();
	
		if (ship == player)
		{
			if ( ship.Stats.Place != 1)
			{
				// Shows the gap to the last recorded leader time. For example, 62.5 - 60.0 shows
				// 2.5.
				player.Hud.ShowTimeToBestPlayer(ship.Stats.TotalTime - lastLapBestTime);
			}
			else
			{
				player.Hud.ShowBestTime();
			}
		}
		else if (ship.Stats.Place == 1)
		{
			// Only another ship leading updates the reference time.
			lastLapBestTime = ship.Stats.TotalTime;
		}
	}
	
	public RacePositionChecker PositionChecker
	{
		get;
		protected set;
	}
	
	public int LapPerRace
	{
		get
		{
			return lapPerRace;
		}
		set
		{
			lapPerRace = value;
		}
	}
	
	public DifficultLevel DifficultLevel
	{
		get
		{
			return difficultLevel;
		}
        set
        {
            difficultLevel = value;
        }
	}
	
	public int getShipCount()
	{
		return ships.Length;
	}
	
	public PlayerShip Player
	{
		get
		{
			return player;
		}
	}
	
	public Ship[] Ships
	{
		get
		{
			return ships;
		}
	}
	
	public virtual void pause()
	{
		// This resumes only when KEEP_PAUSING is false and time is stopped. With KEEP_PAUSING set,
		// every call pauses. The event receives the new paused state.
		if (!KEEP_PAUSING && Time.timeScale < 0.01f)
		{
			Time.timeScale = 1f;

			if (pauseStateChangedEvent != null)
			{
				pauseStateChangedEvent(false);
			}
		}
		else
		{
			Time.timeScale = 0f;
			
			if (pauseStateChangedEvent != null)
			{
				pauseStateChangedEvent(true);
			}
		}
	}
	
	public ShipStartPosition ShipsRoot
	{
		get
		{
			return shipsRoot;	
		}
		set
		{
			shipsRoot = value;
		}
	}

	public bool CountBeforeRace
	{
		get
		{
			return countBeforeRace;
		}
		protected set
		{
			countBeforeRace = value;	
		}
	}
	
    #region StrategyUtil
    
    protected void OnInit() 
    {
        // This must run before each race, otherwise indexes chosen earlier stay excluded.
        choosenIdx.Clear();
    }
    
    protected RacerProfile GetRandomEnemy(DifficultLevel diff)
    {
        // The integer Range excludes its maximum. An empty Enemies array makes the index below
        // throw.
        int enemyIndex = UnityEngine.Random.Range(0, GameManager.Instance.singlePlayer.Enemies.Length);
        // There are at most 31 draws. After that the last draw is used even if it repeats.
        for (int i = 0; i < 30; i++) 
        {
            if (!choosenIdx.Contains(enemyIndex)) 
            {
                break;
            }
            enemyIndex = UnityEngine.Random.Range(0, GameManager.Instance.singlePlayer.Enemies.Length);
        }
        choosenIdx.Add(enemyIndex);
        return GameManager.Instance.singlePlayer.Enemies[enemyIndex];
    }
    
    
    #endregion
}
