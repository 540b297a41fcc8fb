using System.Collections.Generic;

/// <summary>
/// A Google Play Games room as its plug-in reports it (JSON): the room and its participants.
/// </summary>
public class RoomInfo
{
	public string roomId;
	public List<string> participantIds;
}
