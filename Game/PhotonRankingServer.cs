using System;
using System.Collections.Generic;

/// <summary>
/// Race results on the server and the ranking tables made from them (mode 0: speed match, best
/// time; mode 1: kill match, most kills).
/// </summary>
public class PhotonRankingServer
{
	/// <summary>
	/// A table asked for with GetRankingFromRace has come; GetPositionTable gives it.
	/// </summary>
	public event Action tabbleReady;

	public PhotonServer Parent { get; set; }

	private List<RankingPosition> table = new List<RankingPosition>();

	public PhotonRankingServer(PhotonServer parent)
	{
		this.Parent = parent;
		parent.EventRecived += HandleEventRecived;
	}

	public void SendRaceResults(RankingPosition position)
	{
		Parent.Send(231, position.Track, position.Mode, position.Time, position.Kills);
	}

	/// <summary>
	/// Asks for the table of a track and mode, of this week or of all time.
	/// </summary>
	public void GetRankingFromRace(int track, int mode, bool weekly)
	{
		Parent.Send(232, track, mode, weekly);
	}

	public List<RankingPosition> GetPositionTable()
	{
		return table;
	}

	private void HandleEventRecived(object sender, PhotonEventArgs e)
	{
		if (e.EventData.Code != 231)
			return;
		string[] names = (string[])e.EventData.Parameters[(byte)0];
		float[] times = (float[])e.EventData.Parameters[(byte)1];
		int[] kills = (int[])e.EventData.Parameters[(byte)2];
		table = new List<RankingPosition>();
		for (int i = 0; i < names.Length; i++)
			table.Add(new RankingPosition(names[i], times[i], kills[i]));
		if (tabbleReady != null)
			tabbleReady();
	}
}
