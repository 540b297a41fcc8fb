using System;
using ExitGames.Client.Photon;

/// <summary>
/// An event received from the server.
/// </summary>
public class PhotonEventArgs : EventArgs
{
	public EventData EventData { get; protected set; }

	public PhotonEventArgs(EventData eventData)
	{
		this.EventData = eventData;
	}
}
