using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Records the player's run as a ghost; it is added to the player ship by GhostRace.init. While
/// IsRecording is true, a coroutine stores a GhostInterpolation sample every GhostShip.TIME_STEP
/// seconds. The handler methods set the jump, fast-move and destroyed flags, and each sample copies
/// whichever values are current. save then uploads the samples together with the slot, ship and
/// track indices.
/// </summary>
public class GhostMarker : MonoBehaviour
{
	PlayerShip player;
	bool isRecording;
	float totalTime;
	List<GhostInterpolation> interpolations = new List<GhostInterpolation>();
	/// <summary>
	/// Holds the slot, ship, track and username that save sends along with the samples; the set
	/// methods fill it before the race starts.
	/// </summary>
	GhostProtocol gp = new GhostProtocol();

	bool isJumping;

	bool isFastMoving;
	bool isDestroyed;

	void Awake()
	{
		player = gameObject.GetComponent<PlayerShip>();
		
	}
	public void setPosition(int pos)
	{
		gp.PositionIndex = pos;
	}

	public void setShip(int ship)
	{
		gp.ShipIndex = ship;
		
	}

	public void setTrack(int track)
	{
		gp.TrackIndex = track;

	}
	
	/// <summary>
	/// Waits before it samples, so the first sample comes one TIME_STEP after the start.
	/// isRecording is only checked at the top of the loop, so a wait that is already running when
	/// recording stops still adds one last sample before the loop exits.
	/// </summary>
	IEnumerator recordingCor()
	{
		while(isRecording)
		{
			yield return new WaitForSeconds(GhostShip.TIME_STEP);
			GhostInterpolation gi = new GhostInterpolation();
			gi.timeFromStart = player.Stats.TotalTime;
			gi.point =  player.transform.position;
			gi.rotation = player.transform.rotation.eulerAngles;
			gi.turn = player.ShipMovement.modelAnimation.Tilt;
			// Before the first checkpoint is passed, LastCheckpoint is null and the sample stores
			// checkpoint 0.
			gi.checkpoint = player.Stats.LastCheckpoint != null ? player.Stats.LastCheckpoint.index : 0;
			gi.lap = player.Stats.Lap;
			gi.isJumping = isJumping;
			gi.isFastMoving = isFastMoving;
			gi.isDestroyed = isDestroyed;
			interpolations.Add(gi);
		}
		
	}
	
	/// <summary>
	/// IsRecording must already be true, or the coroutine ends without taking a sample. Each call
	/// starts another coroutine that adds to the same list.
	/// </summary>
	public void recording()
	{
		StartCoroutine(recordingCor());
	}
	
	/// <summary>
	/// TotalTime must be set before this call, because both the time limit check and the upload
	/// read totalTime. GhostRace.endRace sets it just before calling save.
	/// </summary>
	public void save()
	{
		// An empty or missing username falls back to the device name.
		if(string.IsNullOrEmpty(gp.username))
		{
			gp.username = SystemInfo.deviceName;
		}
		
		// A run slower than the track's ghostMaximumTime returns here, so nothing is uploaded and
		// the samples are never copied into gp.
		if(TotalTime > GameManager.Instance.tracks[gp.TrackIndex].ghostMaximumTime)
			return;
		player.Stats.TotalTime = player.Stats.TotalTime;
		gp.Interpolations = interpolations.ToArray();
		GameManager.Instance.server.GhostServer.SendData(gp.PositionIndex, gp.TrackIndex, gp.ShipIndex, totalTime, gp.Interpolations);
	}
	
	public bool IsRecording {
		get {
			return isRecording;
		}
		set {
			isRecording = value;
		}
	}
	
	public float TotalTime {
		get {
			return totalTime;
		}
		set {
			totalTime = value;
		}
	}
	/// <summary>
	/// Only a health of exactly zero sets the flag. It then stays set in every later sample until
	/// respawnHandler clears it.
	/// </summary>
	public void healthHandler(int health)
	{
		if(health == 0)
			isDestroyed = true;
	}

	public void respawnHandler()
	{
		isDestroyed = false;
	}

	public void jumpHandler(bool isJumping)
	{
		this.isJumping = isJumping;
	}

	/// <summary>
	/// Any movement type other than NORMAL counts as fast moving, and NORMAL clears the flag again.
	/// </summary>
	public void movementHandler(MovementSpeedMode.MovementType type)
	{
		if(type!= MovementSpeedMode.MovementType.NORMAL)
		{
			isFastMoving =  true;
		}
		else
			isFastMoving = false;
	}
}
/// <summary>
/// Race against ghosts. Each stored protocol in the current GhostModel becomes a replaying
/// GhostShip. The player takes a free start slot, and fake ghost ships fill the slots that remain.
/// The player's own run is recorded through GhostMarker and saved when the race ends.
/// </summary>
[Serializable]
public class GhostRace : ARace
{
	GhostMarker gMaker;
	public GhostRace ()
	{
		lapPerRace = 3;
		difficultLevel = new DifficultLevel();
	}

	/// <summary>
	/// With lapPerRace = 3, reaching lap 2 or 3 shows the time difference for any ship. Lap 3 also
	/// fires the final-lap event when the ship is the player. Lap 4 means the ship has finished: no
	/// difference is shown, and the race ends only if that ship is the player. A one-lap race never
	/// fires the final-lap event.
	/// </summary>
	void lapChanged(int lap, Ship ship)
	{
		if(lap != lapPerRace+1)
		{
			ShowDifferenceInTimes(ship);
		}
		if(ship == player)
		{
			if(lap == lapPerRace && lapPerRace != 1)
			{
				if(OnFinalLapEvent != null)
					OnFinalLapEvent();
			}
			if(lap == lapPerRace+1)
			{
				endRace ();
			}
		}
	}
	
	/// <summary>
	/// The order matters. The player and its marker are created first, then barriers are removed,
	/// then ghosts are placed at their recorded slots. The player gets a slot after that, fake
	/// ghosts fill the rest, and finally every ship under shipsRoot is collected and initialised.
	/// </summary>
	public override void init (ShipStartPosition shipsRoot)
	{
		shipsRoot.ClearPositionCheck();
		
		PositionChecker = new RacePositionChecker();
		player = GameManager.Instance.dummy.player.initCurrentShip() as PlayerShip;	
		gMaker = player.gameObject.AddComponent<GhostMarker>();
		Race r = (Race)GameObject.FindObjectOfType(typeof(Race));
		
		BarrierKey[] barriers = (BarrierKey[])GameObject.FindObjectsOfType(typeof(BarrierKey));
		// Bonuses tied to the barriers are removed through the scene's Race before the barrier
		// objects are destroyed.
		r.RemoveBonuses(barriers);
		
		foreach(BarrierKey bk in barriers)
		{
			GameObject.Destroy(bk.gameObject);
		}

		// Checkpoints are sorted by index so that every ghost receives them in course order.
		RaceCheckpoint[] checkPoints = ((RaceCheckpoint[])GameObject.FindObjectsOfType (typeof(RaceCheckpoint))).OrderBy(cp=>cp.index).ToArray();
        
        foreach (GhostProtocol gprot in ((GhostModel)GameManager.Instance.CurrentModel).protocols)
        {
			GhostProfile p = new GhostProfile();
			p.Protocol = gprot;
			GhostShip sh = p.initCurrentShip() as GhostShip;
			sh.Checkpoints = checkPoints;
			// Each ghost goes to the start position stored in its own protocol.
			shipsRoot.setElementToPositionSafely(p.getPosition(), sh);
			
		}

		// A negative result means no slot is free. The integer Random.Range then picks from 0 to
		// Count-1, so the player is put into a slot chosen at random.
		int place = shipsRoot.firstFreePosition();
		if (place < 0) {
			place = UnityEngine.Random.Range(0,shipsRoot.Count);
		}
		shipsRoot.setElementToPosition(place, player);
		// Stores the slot, ship and track in the protocol, so a saved run can later be replayed
		// from the same start position.
		gMaker.setPosition(place);
		gMaker.setShip(GameManager.Instance.dummy.player.CurrentIndex);
		gMaker.setTrack(GameManager.Instance.CurrentModel.CurentTrackIndex);
		
		int enemyIndex = 0;
		
		// Fake profiles are taken in order from fakeGhostModels, one per free slot. The list needs
		// at least as many entries as there are free slots.
		while(shipsRoot.HasFreePosition)
		{
			RacerProfile fakeGhostProfile = GameManager.Instance.multiplayer.fakeGhostModels[enemyIndex];
			// Nitro settings are matched by EnemyIndex. If the track has no settings, or none
			// match this index, the ship keeps its default start nitro.
			ATrackComponent.StartRaceNitroSpeedup nitroSettings = GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings == null ? null : GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings.FirstOrDefault(spd => spd.EnemyIndex == enemyIndex);
			Ship sh = fakeGhostProfile.initCurrentShip();
			changeShipToFakeGhost(sh);
			shipsRoot.setElementToFirstFreePosition(sh);
			if(nitroSettings!=null)
			{
				sh.ShipMovement.StartNitroTime = nitroSettings.NitroSpeedUpTime;
			}
			
			enemyIndex++;
		}
		Debug.Log(string.Format("Got {1} protocols and added enemies {0}",enemyIndex, ((GhostModel)GameManager.Instance.CurrentModel).protocols.Count));
		
		// Collected after all placements, so the array holds ghosts, the player and fake ghosts.
		ships = shipsRoot.GetComponentsInChildren<Ship>();

		foreach (Ship s in ships) {
			if(string.IsNullOrEmpty(s.name))
				s.name = "Anonymous Player";
			// Every ship is subscribed, so time differences are shown for all of them, while
			// lapChanged only ends the race for the player.
			s.Stats.LapChangeEvent += lapChanged;
			s.init(new DifficultLevel());
		}
		r.setRaceRuleReady(true);
		LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
	}

	void HandlePlayerHudReady (object sender, EventArgs e)
	{
		// Unsubscribes first, so the HUD setup runs only once.
		LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
		player.Hud.QuickShop.OnShowChangeEvent += quickMenuClosed;
		player.Hud.shipsAmountLabel.setText<int> (getShipCount ());
		player.Hud.allLapsLabel.setText<int> (lapPerRace);
		// The quick shop button is hidden in ghost races.
		player.Hud.QuickShopButton.gameObject.SetActive(false);
		OnFinalLapEvent += player.Hud.showFinalLap;
		
		foreach (Ship s in ships) {
			
			player.Hud.EnemyInfoController.AddInfo (s);
		}
	}
	
	/// <summary>
	/// Ignores the event when the shop opens. Only when it closes does the cutscene end and the
	/// race rules get marked ready.
	/// </summary>
	void quickMenuClosed (bool show)
	{
		if (show)
			return;
		LevelLoader.Instance.QuickShop.OnShowChangeEvent -= quickMenuClosed;
		LevelLoader.Instance.Cutscene.endCutscene ();
		LevelLoader.Instance.RaceRules.setRaceRuleReady (true);
		Debug.Log ("Starting Game");
	}
	
	public override void start ()
	{
		player.Hud.shipsAmountLabel.setText<int> (getShipCount ());
		player.Hud.allLapsLabel.setText<int> (lapPerRace);
		// Removing before adding leaves a single subscription, even if HandlePlayerHudReady has
		// already added one.
		OnFinalLapEvent -= player.Hud.showFinalLap;
		OnFinalLapEvent += player.Hud.showFinalLap;
		// The flag has to be set before recording() is called, because the coroutine's loop checks
		// it.
		gMaker.IsRecording = true;
		gMaker.recording();
		foreach (Ship sh in ships) {
			sh.start ();
		}
	}
	
	public override void endRace ()
	{
		gMaker.IsRecording = false;
		// The time is copied before save, since save compares it with the track limit and sends
		// it.
		gMaker.TotalTime = player.Stats.TotalTime;
		player.Stats.IsRaceCompleted = true;
		gMaker.save();
		if (OnEndRaceEvent != null) {
			OnEndRaceEvent ();
		}
		OnFinalLapEvent -= player.Hud.showFinalLap;
		player.Hud.setCounting (LanguageManager.Instance.getValue ("endRace"));
		player.Stats.LapChangeEvent -= lapChanged;
		foreach (Ship s in ships) {
			s.stop ();
		}

		// Slows the game to a tenth of normal speed while the summary is shown.
		Time.timeScale = 0.1f;
		Player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
	}

	public override string[] getQuickShopFilters()
	{
		return NO_WEAPON_QUICKSHOP_ITEMS;
	}

	/// <summary>
	/// Removes the Energy component (if present) and the Fight component from fake ghost ships.
	/// </summary>
	private void changeShipToFakeGhost(Ship sh)
	{
		var energyComponent = sh.GetComponent<Energy>();
		if(energyComponent!=null)
		{

			GameObject.Destroy(energyComponent);
		}
		GameObject.Destroy(sh.GetComponent<Fight>());
	}
}
/// <summary>
/// Networked destruction race. Destructions per ship are tracked and ammo is topped up. The master
/// client creates AI ships before the start, or takes them over afterwards. The final ranking comes
/// from DestructionRacePositionChecker.
/// </summary>
public class MultiplayerDestructionRace:ARace,IDestructionRace
{
	int shipsToDestroy;
	
	/// <summary>
	/// The explicit interface property returns this same dictionary instance.
	/// </summary>
	public Dictionary<Ship, int> DestructionsPerShip = new Dictionary<Ship, int>();
	Dictionary<Ship, int> IDestructionRace.DestructionsPerShip {
		get {
			return DestructionsPerShip;
		}
	}
	
	public DestructionRacePositionChecker FinalPositionchecker = new DestructionRacePositionChecker();
	DestructionRacePositionChecker IDestructionRace.FinalPositionchecker {
		get {
			return FinalPositionchecker;
		}
	}
	
	/// <summary>
	/// Set false in init and true in start. MakeMaster uses it to choose between creating AI ships
	/// and taking over existing ones.
	/// </summary>
	public bool IsRaceStared {
		get;
		set;
	}
	
	public MultiplayerDestructionRace ()
	{
		lapPerRace = 3;
		difficultLevel = new DifficultLevel();
	}
    /// <summary>
    /// Ranks the ships with the final checker, then updates their physical places separately, then
    /// refreshes the summary HUD.
    /// </summary>
    public void updatePositionCheck(Ship[] ships)
    {
        FinalPositionchecker.checkPlace(ships);
        new RacePositionChecker().checkPhysicalPlaceIndependently(ships);
        player.Hud.DestructionRaceSumUp.Refresh();
    }

	public bool WasInitialized;
	public override void lapChanged (int lap, Ship ship)
	{
		// In WorldPaid games, any lap change tops up every ship. Values are only ever raised: a
		// gun at 40 goes to 100, a gun at 150 stays at 150, and rockets are raised to at least 6.
		if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			foreach(var sh in ships)
			{
				if(sh.ShipFight.gun.Ammo<100)
				{
					sh.ShipFight.gun.Ammo = 100;
				}
				if(sh.ShipFight.rockets.Ammo < 6)
				{
					sh.ShipFight.rockets.Ammo = 6;
				}
			}
		}
       
        // A finished lap is reported for the ship through the first locally owned MultiplayerShip
        // that wraps it, sending the current server time. Other lap changes show the time
        // difference.
        if (lap == lapPerRace + 1)
        {
            var multiplayerObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj.IsMyObject);
            foreach (AMultiplayerObject mo in multiplayerObjects)
            {
                if (mo is MultiplayerShip && (mo as MultiplayerShip).Ship == ship)
                {
                    mo.CallRemoteFunction("CheckPosition", GameManager.Instance.server.ServerTime);
					break;
                }
            }
        }else
		{
        ShowDifferenceInTimes (ship);
		}
		if(ship == player)
		{
			if(lap == lapPerRace && lapPerRace != 1)
			{
				if(OnFinalLapEvent != null)
					OnFinalLapEvent();
			}
			if(lap == lapPerRace+1)
			{
				
				endRace ();
			}
		}
	}
	
	/// <summary>
	/// Sends the ship's frag count through the first locally owned MultiplayerShip that wraps it.
	/// </summary>
	public override void shipFraged (int farg, Ship ship)
	{
		var multiplayerObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj.IsMyObject);
		foreach(AMultiplayerObject mo in multiplayerObjects)
		{
			if(mo is MultiplayerShip && (mo as MultiplayerShip).Ship == ship)
			{
				
				mo.CallRemoteFunction("CheckFrags", ship.Stats.Frag);
				break;
			}
		}
	}
	
	public override void init (ShipStartPosition shipsRoot)
	{
		// When the race ends, the final position checker is restored and the ships are ranked
		// again. PlaceConfirmed relies on this when it reads Place.
		OnEndRaceEvent+=delegate{
			PositionChecker = FinalPositionchecker;
			FinalPositionchecker.checkPlace(Ships);
		};
		PositionChecker = FinalPositionchecker;
        IsRaceStared = false;
        
        LevelLoader.Instance.Cutscene.HideWhenQuickMenu = false;
        ShipsRoot = shipsRoot;
		var profile = new MultiplayerProfile(GameManager.Instance.dummy.player);
		
		player = profile.initCurrentShip() as PlayerShip;
		
		Race r = (Race)GameObject.FindObjectOfType (typeof(Race));
		
		BarrierKey[] barriers = (BarrierKey[])GameObject.FindObjectsOfType (typeof(BarrierKey));
		r.RemoveBonuses(barriers);
		
		foreach (BarrierKey bk in barriers) {
			GameObject.Destroy(bk.gameObject);
		}
        
		// Only the master calls MakeMaster here. ShipsRoot is assigned above, so its null guard
		// passes.
		if (GameManager.Instance.server.MultiplayerGame.IsMaster) {
			
			MakeMaster ();
		}
		LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
		// Unlike MultiplayerRace, this marks the race rules ready at the end of init as well as in
		// AllPlayersReady.
		LevelLoader.Instance.RaceRules.setRaceRuleReady (true);
	}
	
	private void HandlePlayerHudReady (object sender, EventArgs e)
	{
		player.Hud.QuickShop.OnShowChangeEvent += quickMenuClosed;
		LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
		player.Hud.allLapsLabel.setText<int> (lapPerRace);
		OnFinalLapEvent += player.Hud.showFinalLap;
	}

    /// <summary>
    /// Recomputes ship positions, updates the HUD, then refreshes the destruction summary.
    /// </summary>
    private void HandleFragged(Ship ship)
    {
        Race.ForceUpdateShipPositionsAndUpdateOnHUD();

        player.Hud.DestructionRaceSumUp.Refresh();
    }
	
	/// <summary>
	/// Ignores the shop opening. Closing it starts the multiplayer game.
	/// </summary>
	private void quickMenuClosed (bool show)
	{
		if (show)
			return;
		
		LevelLoader.Instance.QuickShop.OnShowChangeEvent -= quickMenuClosed;
		Debug.Log ("Starting Game");
		GameManager.Instance.server.MultiplayerGame.Start();
	}
	
	public override void start ()
	{
		IsRaceStared = true;
		player.Hud.EnemyInfoController.ShowInfos();
		foreach (Ship sh in ships) {
			sh.start ();
			// Every ship starts with its weapons on cooldown.
			sh.ShipFight.cooldownOnWeapons();
		}
		
	}
	
	public override void AllPlayersReady ()
	{
		// The dictionary is cleared first so that a repeated call does not fail on duplicate keys.
		// Each ship then starts at zero destructions.
		DestructionsPerShip.Clear();
		ships = shipsRoot.GetComponentsInChildren<Ship> ();
		foreach(Ship sh in ships)
		{
            
            DestructionsPerShip.Add(sh, 0);
			player.Hud.DestructionRaceSumUp.Add(sh);
			player.Hud.EnemyInfoController.AddInfo(sh);
            sh.ShipFight.gun.Ammo += 100;
            // Rockets are rounded up to the next multiple of three, with a floor of six. For
            // example, 4 becomes 6, 6 becomes 9, and 7 becomes 9.
            int remainder = sh.ShipFight.rockets.Ammo % 3;
            int rocketsToAdd = 3 - remainder;
            sh.ShipFight.rockets.Ammo = Mathf.Max(6, sh.ShipFight.rockets.Ammo + rocketsToAdd);
		}
		player.Hud.EnemyInfoController.HideInfos();
		// All ships except one; with 6 ships, 5 remain to be destroyed.
		shipsToDestroy = ships.Length - 1;
		player.Hud.shipsAmountLabel.setText<int> (getShipCount ());
        LevelLoader.Instance.Cutscene.endCutscene();
		LevelLoader.Instance.RaceRules.setRaceRuleReady (true);
        new RacePositionChecker().checkPhysicalPlaceIndependently(ships);
        Race.ForceUpdateShipPositionsAndUpdateOnHUD();
        player.Hud.DestructionRaceSumUp.Refresh();
		// In WorldDemo games, only the player gets extra ammo on top of the amounts above.
		if(GameManager.Instance.GameDeployType == GameType.WorldDemo)
		{
			player.ShipFight.gun.Ammo+=100;
			player.ShipFight.rockets.Ammo+= 6;
		}
	}
	
	/// <summary>
	/// Only updates the HUD. The summary and cleanup wait for PlaceConfirmed.
	/// </summary>
	public override void endRace ()
	{
		OnFinalLapEvent -= player.Hud.showFinalLap;
        player.Hud.setCounting (LanguageManager.Instance.getValue ("endRace"));
	}
	
	public override void PlaceConfirmed ()
	{
		GameManager.Instance.AchievementManager.NeverAlone.Played = true;
		GameManager.Instance.AchievementManager.OnlineRacer.Played++;
		GameManager.Instance.AchievementManager.TrueHunter.Played++;
		GameManager.Instance.AchievementManager.AddictedToSpeed.Played++;
		LevelLoader.Instance.ShowCutscenes();
		GameManager.Instance.CurrentModel.RaceRules.Player.Hud.EnemyInfoController.DisableInfos();
		Player.Hud.hide();
		// The end-race handlers run before Place is read, so the final ranking registered in init
		// is already applied when TrueWinner is decided.
		if (OnEndRaceEvent != null)
			OnEndRaceEvent ();
		GameManager.Instance.AchievementManager.TrueWinner.Won = Player.Stats.Place == 1;
		// Closing the summary leaves the network game before the menu is loaded.
		Player.Hud.ShowMultiplayerRaceSummary ((System.Action)delegate {
			GameManager.Instance.server.MultiplayerGame.ExitGame ();
			GameManager.Instance.loadMenu ();
		});
	}
	
	public override string[] getQuickShopFilters()
	{
		return ALL_QUICKSHOP_ITEMS;
	}
	
	/// <summary>
	/// Runs at most once; WasInitialized blocks later calls. It is skipped when ShipsRoot is still
	/// null. Before the start, it creates AI ships until five ships are in the race. After the
	/// start, it takes ownership of the existing AI ships and switches them to AI control.
	/// </summary>
	public override void MakeMaster ()
	{
		Debug.Log("Making Masetr");
		if (ShipsRoot == null || WasInitialized) {
			Debug.Log("Stop! already initialized Masetr");
			return;
		}
		WasInitialized =  true;
		if(!IsRaceStared)
		{
			int howMuchPlayers = GameManager.Instance.server.MultiplayerGame.NumberOfPlayers;
			// With 2 players, 3 AI ships are made and given indices 2, 3 and 4. With 5 or more
			// players, no AI ships are made.
			int aiCount = Math.Max(0,5 - howMuchPlayers);
			for(int i=0; i<aiCount; i++)
			{
				Debug.Log(string.Format("Create AI:{0}",i));
				MultiplayerAIProfile profile = null;
				if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
				{
					profile = new MultiplayerAIProfile(GetRandomEnemy(this.DifficultLevel), 
					                                   GameManager.Instance.singlePlayer.diffLevels[GameManager.Instance.GameDeployType == GameType.WorldDemo?2:0],
					                                   GameManager.Instance.server.MultiplayerGame.NumberOfPlayers + i);
				}else
				{
					// Bots come from killMatch.botsInNextMatch, which needs at least aiCount
					// entries. The difficulty index is 2 for WorldDemo and 0 otherwise.
					profile = new MultiplayerAIProfile(GameManager.Instance.singlePlayer.Enemies[GameManager.Instance.multiplayer.killMatch.botsInNextMatch[i]],
					                                   GameManager.Instance.singlePlayer.diffLevels[GameManager.Instance.GameDeployType == GameType.WorldDemo?2:0],
					                                   GameManager.Instance.server.MultiplayerGame.NumberOfPlayers + i);
				}
				profile.initCurrentShip();
			}
		}else
		{
			var multiplayerObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects;
			foreach(AMultiplayerObject mo in multiplayerObjects)
			{
				if(mo is MultiplayerShip && (mo as MultiplayerShip).IsAi)
				{
					mo.SetOwnerToPlayer();
					mo.CallRemoteFunction("SwitchToAI");
					player.Hud.EnemyInfoController.AddInfo((mo as MultiplayerShip).Ship);
				}
			}
		}
	}
	
	/// <summary>
	/// Every object owned by the player who left is taken over, and their ships are switched to AI.
	/// </summary>
	public override void PlayerDisconnected (int playerId)
	{
		var multiplayerObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj=>obj.OwnerId == playerId);
		foreach(AMultiplayerObject mo in multiplayerObjects)
		{
			
			mo.SetOwnerToPlayer();
			if(mo is MultiplayerShip)
				mo.CallRemoteFunction("SwitchToAI");
		}
	}
	
	public override void DisconnectedFromServer()
	{
		GameManager.Instance.CurrentModel.quit();
		Debug.Log("You have been disconnected from server!");
	}
	
	public override void pause ()
	{
	}
}
/// <summary>
/// Networked lap race. The master fills empty places with AI ships, the player's quick shop closing
/// starts the game, and AllPlayersReady ends the waiting state. Finishing is reported to the
/// network, and the summary waits for PlaceConfirmed.
/// </summary>
public class MultiplayerRace : ARace
{
    public bool IsRaceStared
    {
        get;
        set;
    }
	public MultiplayerRace ()
	{
		lapPerRace = 3;
		difficultLevel = new DifficultLevel();
	}
	
	public bool WasInitialized;
	public override void lapChanged (int lap, Ship ship)
	{
        // Lap lapPerRace+1 is a finish, which is reported with the server time through the first
        // locally owned wrapper of the ship. Other laps show the time difference. For the player,
        // lap lapPerRace fires the final-lap event and the finish ends the race.
        if (lap == lapPerRace + 1)
        {
            var multiplayerObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj.IsMyObject);
            foreach (AMultiplayerObject mo in multiplayerObjects)
            {
                if (mo is MultiplayerShip && (mo as MultiplayerShip).Ship == ship)
                {
                    mo.CallRemoteFunction("CheckPosition", GameManager.Instance.server.ServerTime);
                    break;
                }
            }
        }else
		{
        ShowDifferenceInTimes (ship);
		}
		if(ship == player)
		{
			if(lap == lapPerRace && lapPerRace != 1)
			{
				if(OnFinalLapEvent != null)
					OnFinalLapEvent();
			}
			if(lap == lapPerRace+1)
			{
				
				endRace ();
			}
		}
	}
	
	/// <summary>
	/// Race rules are not marked ready here. That happens in AllPlayersReady, once every player has
	/// joined.
	/// </summary>
	public override void init (ShipStartPosition shipsRoot)
	{
		PositionChecker = new RacePositionChecker();
        IsRaceStared = false;
		LevelLoader.Instance.Cutscene.HideWhenQuickMenu = false;
        ShipsRoot = shipsRoot;
		var profile = new MultiplayerProfile(GameManager.Instance.dummy.player);
		
		player = profile.initCurrentShip() as PlayerShip;
		
        Race r = (Race)GameObject.FindObjectOfType(typeof(Race));
		
		BarrierKey[] barriers = (BarrierKey[])GameObject.FindObjectsOfType (typeof(BarrierKey));
		r.RemoveBonuses(barriers);
		
		foreach(BarrierKey bk in barriers)
		{
			GameObject.Destroy(bk.gameObject);
		}
		if (GameManager.Instance.server.MultiplayerGame.IsMaster) {
	
			MakeMaster ();
		}
		LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
	}

	private void HandlePlayerHudReady (object sender, EventArgs e)
	{
		player.Hud.QuickShop.OnShowChangeEvent += quickMenuClosed;
		LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        player.Hud.allLapsLabel.setText<int>(lapPerRace);
        OnFinalLapEvent += player.Hud.showFinalLap;
	}

    private void quickMenuClosed(bool show)
    {
        if (show)
            return;

		LevelLoader.Instance.QuickShop.OnShowChangeEvent -= quickMenuClosed;
        Debug.Log("Starting Game");
		GameManager.Instance.server.MultiplayerGame.Start();
		// The waiting label stays visible until AllPlayersReady hides it.
		player.Hud.ShowWaitingLabel(true);
    }
    
    public override void start()
    {
        IsRaceStared = true;
		player.Hud.EnemyInfoController.ShowInfos();
        foreach (Ship sh in ships)
        {
            sh.start();
        }
		
    }

    /// <summary>
    /// Ships are collected only now, so ships that joined over the network are included.
    /// </summary>
    public override void AllPlayersReady()
    {
		ships = shipsRoot.GetComponentsInChildren<Ship> ();
		foreach(Ship sh in ships)
		{
			player.Hud.EnemyInfoController.AddInfo(sh);
		}
		player.Hud.EnemyInfoController.HideInfos();
		player.Hud.shipsAmountLabel.setText<int> (getShipCount ());
		LevelLoader.Instance.Cutscene.endCutscene ();
		LevelLoader.Instance.RaceRules.setRaceRuleReady (true);
		player.Hud.ShowWaitingLabel(false);
    }
    
    public override void endRace()
    {
        OnFinalLapEvent -= player.Hud.showFinalLap;
        player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
    }
	
	/// <summary>
	/// The end-race handlers run before Place is read for TrueWinner.
	/// </summary>
	public override void PlaceConfirmed ()
	{
		GameManager.Instance.AchievementManager.NeverAlone.Played = true;
		GameManager.Instance.AchievementManager.OnlineRacer.Played++;
		GameManager.Instance.AchievementManager.TrueHunter.Played++;
		GameManager.Instance.AchievementManager.AddictedToSpeed.Played++;
		LevelLoader.Instance.ShowCutscenes();
		GameManager.Instance.CurrentModel.RaceRules.Player.Hud.EnemyInfoController.DisableInfos();
		Player.Hud.hide();
		if (OnEndRaceEvent != null)
			OnEndRaceEvent ();
		GameManager.Instance.AchievementManager.TrueWinner.Won = Player.Stats.Place == 1;
		Player.Hud.ShowMultiplayerRaceSummary ((System.Action)delegate {
			GameManager.Instance.server.MultiplayerGame.ExitGame ();
			GameManager.Instance.loadMenu ();
		});
	}

	public override string[] getQuickShopFilters()
	{
		return ALL_QUICKSHOP_ITEMS;
	}
    
    public override void MakeMaster()
    {
        Debug.Log("Making Masetr");
        if (ShipsRoot == null || WasInitialized) {
            Debug.Log("Stop! already initialized Masetr");
            return;
		}
		WasInitialized =  true;
        if (!IsRaceStared)
        {
            int howMuchPlayers = GameManager.Instance.server.MultiplayerGame.NumberOfPlayers;
			// With 4 players, one AI ship is created, with index 4.
			int aiCount = Math.Max(0,5 - howMuchPlayers);
            for(int i=0; i<aiCount; i++)
            {
                Debug.Log(string.Format("Create AI:{0}",i));
				MultiplayerAIProfile profile = null;
				if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
				{
					 profile = new MultiplayerAIProfile(GetRandomEnemy(this.DifficultLevel), 
					                                   GameManager.Instance.singlePlayer.diffLevels[GameManager.Instance.GameDeployType == GameType.WorldDemo?2:0],
					                                   GameManager.Instance.server.MultiplayerGame.NumberOfPlayers + i);
				}else
				{
					 // Bots come from speedMatch.botsInNextMatch rather than killMatch.
					 profile = new MultiplayerAIProfile(GameManager.Instance.singlePlayer.Enemies[GameManager.Instance.multiplayer.speedMatch.botsInNextMatch[i]],
					                                   GameManager.Instance.singlePlayer.diffLevels[GameManager.Instance.GameDeployType == GameType.WorldDemo?2:0],
					                                   GameManager.Instance.server.MultiplayerGame.NumberOfPlayers + i);
				}
                profile.initCurrentShip();
            }
        }else
        {
            var multiplayerObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects;
            foreach(AMultiplayerObject mo in multiplayerObjects)
            {
                if(mo is MultiplayerShip && (mo as MultiplayerShip).IsAi)
                {
                    mo.SetOwnerToPlayer();
                    mo.CallRemoteFunction("SwitchToAI");
                    player.Hud.EnemyInfoController.AddInfo((mo as MultiplayerShip).Ship);
                }
            }
        }
    }

    /// <summary>
    /// Objects owned by the player who left are taken over locally, and their ships switch to AI.
    /// </summary>
    public override void PlayerDisconnected(int playerId)
    {
        var multiplayerObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj=>obj.OwnerId == playerId);
        foreach(AMultiplayerObject mo in multiplayerObjects)
        {
			
            mo.SetOwnerToPlayer();
            if(mo is MultiplayerShip)
                mo.CallRemoteFunction("SwitchToAI");
        }
    }
    
    public override void DisconnectedFromServer()
    {
        GameManager.Instance.CurrentModel.quit();
        Debug.Log("You have been disconnected from server!");
    }

    public override void pause()
    {
    }
}
