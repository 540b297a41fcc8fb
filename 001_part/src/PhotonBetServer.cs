using System;
using System.Collections.Generic;

/// <summary>
/// Names of other players for the rivals of a bet race.
/// </summary>
public class PhotonBetServer
{
	public event EventHandler<PlayerNames> PlayerNamesObtained;

	public PhotonServer Parent { get; set; }

	public PhotonBetServer(PhotonServer parent)
	{
		this.Parent = parent;
		parent.EventRecived += HandleEventRecived;
	}

	/// <summary>
	/// Asks for the names; PlayerNamesObtained brings them.
	/// </summary>
	public void GetNames()
	{
		if (Parent.IsConnected && Parent.Peer != null)
			Parent.Peer.OpCustom((byte)230, new Dictionary<byte, object>(), true, (byte)0, true);
	}

	private void HandleEventRecived(object sender, PhotonEventArgs e)
	{
		if (e.EventData.Code == 230 && PlayerNamesObtained != null)
			PlayerNamesObtained(this, new PlayerNames((string[])e.EventData.Parameters[(byte)0]));
	}
}
