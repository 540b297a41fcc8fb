using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The lobby and the running online game: finding and joining a game, the other players and their
/// ready states, the start, and the shared objects (ships) whose calls the server passes between the
/// players.
/// </summary>
public class PhotonMultiplayerGame
{
	public event EventHandler GameCreated;
	public event EventHandler QuitFromLobby;
	public event EventHandler<UserJoinedArgs> UserJoined;
	public event EventHandler<UserStateChangedArgs> UserStatesChanged;
	public event EventHandler<AlternativeRaceEventArgs> AlternativeRaceAvailable;
	public event EventHandler<GameCounterEventArgs> CounterChanged;
	public event Action<int> TrackIndexChanged;
	public event Action<int> GameCenterGameLevelChecked;

	public PhotonServer Parent { get; set; }

	/// <summary>
	/// This player's number in the running game; it is also the player's start position.
	/// </summary>
	public int PlayerId { get; private set; }

	/// <summary>
	/// Players in the game when it started.
	/// </summary>
	public int NumberOfPlayers { get; private set; }

	/// <summary>
	/// The master adds the AI ships and takes over the ships of players who leave.
	/// </summary>
	public bool IsMaster { get; private set; }

	public List<AMultiplayerObject> MultiplayerObjects { get; private set; }

	private bool inGame;
	private int createdObjects;

	/// <summary>
	/// Game messages that came before this player's race was set up; they are handled once it is.
	/// </summary>
	private readonly List<EventData> pending = new List<EventData>();

	public PhotonMultiplayerGame(PhotonServer parent)
	{
		this.Parent = parent;
		this.MultiplayerObjects = new List<AMultiplayerObject>();
		parent.EventRecived += HandleEventRecived;
		parent.Disconnected += HandleDisconnected;
	}

	#region lobby

	/// <summary>
	/// Joins a waiting game of that mode, difficulty and track, or opens one.
	/// </summary>
	public void FindNewGame(int difficulty, int track, int mode)
	{
		Send(200, difficulty, track, mode);
	}

	/// <summary>
	/// Moves to another waiting game on one of the given tracks.
	/// </summary>
	public void QuickJoinGame(int[] tracks)
	{
		Send(201, tracks);
	}

	public void ChangeReadyState(bool ready)
	{
		Send(202, ready);
	}

	public void QuitLobby()
	{
		Send(203);
	}

	/// <summary>
	/// Joins the game of an invitation (its participants) on the track, opening it if needed.
	/// </summary>
	public void CreateNewGameCenterGame(string[] participants, int track)
	{
		Send(210, participants, track);
	}

	/// <summary>
	/// Asks for the track of the invitation game that lists the participant.
	/// </summary>
	public void CheckLevel(string participant)
	{
		Send(209, participant);
	}

	public void ForceGameCenterGameStart()
	{
		Send(211);
	}

	public void ForceGooglePlayModelGameStart()
	{
		Send(211);
	}

	#endregion

	#region game

	/// <summary>
	/// This player is ready to race; the race starts when every player is.
	/// </summary>
	public void Start()
	{
		HandlePending();
		Send(205);
	}

	public void ExitGame()
	{
		inGame = false;
		MultiplayerObjects.Clear();
		pending.Clear();
		Send(204);
	}

	internal int NextObjectId()
	{
		return PlayerId * 10000 + (++createdObjects);
	}

	internal void SendInstantiate(int id, string prefabName, string typeName)
	{
		Send(206, id, prefabName, typeName);
	}

	internal void SendRemoteCall(int id, string function, object[] args)
	{
		Send(207, id, function, args);
	}

	internal void SendOwner(int id)
	{
		Send(208, id);
	}

	private ARace Race
	{
		get
		{
			if (!inGame || GameManager.Instance.CurrentModel == null)
				return null;
			return GameManager.Instance.CurrentModel.RaceRules;
		}
	}

	private bool RaceReady
	{
		get { return Race != null && Race.ShipsRoot != null; }
	}

	#endregion

	private void Send(byte code, params object[] values)
	{
		Parent.Send(code, values);
	}

	private void HandleDisconnected(object sender, EventArgs e)
	{
		ARace race = Race;
		inGame = false;
		if (race != null)
			race.DisconnectedFromServer();
	}

	private void HandleEventRecived(object sender, PhotonEventArgs e)
	{
		var p = e.EventData.Parameters;
		switch (e.EventData.Code)
		{
		case 200:
			if (UserJoined != null)
				UserJoined(this, new UserJoinedArgs((string[])p[0]));
			break;
		case 201:
			if (UserStatesChanged != null)
				UserStatesChanged(this, new UserStateChangedArgs((string[])p[0], (bool[])p[1]));
			break;
		case 202:
			if (CounterChanged != null)
				CounterChanged(this, new GameCounterEventArgs((int)p[0]));
			break;
		case 203:
			if (AlternativeRaceAvailable != null)
				AlternativeRaceAvailable(this, new AlternativeRaceEventArgs((bool)p[0], (int[])p[1]));
			break;
		case 204:
			if (TrackIndexChanged != null)
				TrackIndexChanged((int)p[0]);
			break;
		case 205:
			PlayerId = (int)p[0];
			NumberOfPlayers = (int)p[1];
			IsMaster = (int)p[2] == PlayerId;
			MultiplayerObjects.Clear();
			pending.Clear();
			createdObjects = 0;
			inGame = true;
			if (GameCreated != null)
				GameCreated(this, EventArgs.Empty);
			break;
		case 206:
			if (QuitFromLobby != null)
				QuitFromLobby(this, EventArgs.Empty);
			break;
		case 207:
			HandlePending();
			if (Race != null)
				Race.AllPlayersReady();
			break;
		case 208:
		case 209:
		case 210:
		case 211:
			if (RaceReady)
				HandleGameMessage(e.EventData);
			else if (inGame)
				pending.Add(e.EventData);
			break;
		case 212:
			if (GameCenterGameLevelChecked != null)
				GameCenterGameLevelChecked((int)p[0]);
			break;
		}
	}

	private void HandlePending()
	{
		if (!RaceReady)
			return;
		var messages = pending.ToList();
		pending.Clear();
		foreach (var message in messages)
			HandleGameMessage(message);
	}

	private void HandleGameMessage(EventData message)
	{
		var p = message.Parameters;
		switch (message.Code)
		{
		case 208:
			AMultiplayerObject.CreateObject((int)p[0], (string)p[1], (string)p[2], (int)p[3]);
			break;
		case 209:
			var called = Find((int)p[0]);
			if (called != null)
				called.Call((string)p[1], (object[])p[2]);
			break;
		case 210:
			var taken = Find((int)p[0]);
			if (taken != null)
				taken.OwnerId = (int)p[1];
			break;
		case 211:
			PlayerLeft((int)p[0], (int)p[1]);
			break;
		}
	}

	private AMultiplayerObject Find(int id)
	{
		return MultiplayerObjects.FirstOrDefault(obj => obj != null && obj.Id == id);
	}

	/// <summary>
	/// The leaving player's ships are marked as disconnected before the race passes them on; a new
	/// master takes over the AI.
	/// </summary>
	private void PlayerLeft(int playerId, int masterId)
	{
		ARace race = Race;
		foreach (var ship in MultiplayerObjects.OfType<MultiplayerShip>().Where(obj => obj.OwnerId == playerId && !obj.IsAi && obj.Ship != null))
			ship.Ship.Stats.WasPlayerDisconnected = true;
		race.PlayerDisconnected(playerId);
		if (masterId == PlayerId && !IsMaster)
		{
			IsMaster = true;
			race.MakeMaster();
		}
	}
}
