using System;

/// <summary>
/// Whether other games are waiting for players, and on which tracks.
/// </summary>
public class AlternativeRaceEventArgs : EventArgs
{
	public bool Alternative { get; protected set; }
	public int[] Tracks { get; protected set; }

	public AlternativeRaceEventArgs(bool alternative, int[] tracks)
	{
		this.Alternative = alternative;
		this.Tracks = tracks;
	}
}
