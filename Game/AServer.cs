using System;
using UnityEngine;

/// <summary>
/// The game's link to its online server, kept on the GameManager object: the connection, its
/// events, the server clock and the parts that speak for the player, the lobby and game, ghosts,
/// bets and rankings.
/// </summary>
public abstract class AServer : MonoBehaviour
{
	public event EventHandler Connected;

	public event EventHandler Disconnected;

	public bool IsConnected { get; protected set; }

	/// <summary>
	/// Server time in milliseconds.
	/// </summary>
	public abstract int ServerTime { get; }

	public IMultiplayerUser User { get; protected set; }

	public PhotonMultiplayerGame MultiplayerGame { get; protected set; }

	public PhotonGhostServer GhostServer { get; protected set; }

	public PhotonBetServer BetServer { get; protected set; }

	public PhotonRankingServer RankingServer { get; protected set; }

	public abstract void Connect();

	public abstract void Disconnect();

	/// <summary>
	/// Keeps received events queued until ResumeEventsDispatch.
	/// </summary>
	public abstract void HoldEventsDispatch();

	public abstract void ResumeEventsDispatch();

	protected virtual void OnConnected(EventArgs e)
	{
		EventHandler handler = Connected;
		if (handler != null)
			handler(this, e);
	}

	protected virtual void OnDisconnected(EventArgs e)
	{
		EventHandler handler = Disconnected;
		if (handler != null)
			handler(this, e);
	}
}
