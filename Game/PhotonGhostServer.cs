using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Ghosts on the server: the player's recorded runs go up, and the best runs of other players on a
/// track come down for a ghost race. A run travels as its GhostProtocol in XML.
/// </summary>
public class PhotonGhostServer
{
	public event Action<List<GhostProtocol>> GhostsObtained;

	public PhotonServer Parent { get; set; }

	private static readonly XmlSerializer serializer = new XmlSerializer(typeof(GhostProtocol));

	public PhotonGhostServer(PhotonServer parent)
	{
		this.Parent = parent;
		parent.EventRecived += HandleEventRecived;
	}

	/// <summary>
	/// Uploads a run; it is kept with the difficulty the ghost race was run at, where the next race
	/// of that track and difficulty asks for it.
	/// </summary>
	public void SendData(int position, int track, int ship, float time, GhostInterpolation[] interpolations)
	{
		GhostProtocol protocol = new GhostProtocol();
		protocol.PositionIndex = position;
		protocol.TrackIndex = track;
		protocol.ShipIndex = ship;
		protocol.Time = time;
		protocol.Username = Parent.User.Username;
		protocol.Interpolations = interpolations;

		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, protocol);

		Send(220, track, (int)GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty, position, time, writer.ToString());
	}

	/// <summary>
	/// Asks for the ghosts of a track and difficulty; GhostsObtained brings them.
	/// </summary>
	public void GetGhosts(int track, int difficulty)
	{
		Send(221, track, difficulty);
	}

	private void Send(byte code, params object[] values)
	{
		Parent.Send(code, values);
	}

	private void HandleEventRecived(object sender, PhotonEventArgs e)
	{
		if (e.EventData.Code != 220)
			return;
		List<GhostProtocol> ghosts = new List<GhostProtocol>();
		foreach (string data in (string[])e.EventData.Parameters[(byte)0])
			ghosts.Add((GhostProtocol)serializer.Deserialize(new StringReader(data)));
		if (GhostsObtained != null)
			GhostsObtained(ghosts);
	}
}
