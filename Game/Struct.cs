/*
 * Plain data carriers: a ranking entry with two constructors, and three EventArgs types that hold
 * arrays of player names, one of them also a bool array.
 */
using System;

public class RankingPosition
{
	public int Track;
	public int Mode;
	
	public float Time;
	public int Kills;
	public string UserName;
	
	/// <param name='time'>
	/// Time.
	/// </param>
	/// <param name='kills'>
	/// Kills.
	/// </param>
	public RankingPosition( int track, int mode, float time, int kills )
	{
		Track = track;
		Mode = mode;
		Time = time;
		Kills = kills;
	}
	
	/// <summary>
	/// Entries built this way leave Track and Mode at 0, and the other constructor leaves UserName
	/// null.
	/// </summary>
	public RankingPosition( string uname, float time, int kills )
	{
		UserName = uname;
		Time = time;
		Kills = kills;
	}
}

public class PlayerNames : EventArgs
{
	public string[] Names{ get; protected set; }
	
	public PlayerNames( string[] names )
	{
		// Stores the caller's array reference itself, so later changes to that array show through
		// Names.
		this.Names = names;
	}
}

public class UserJoinedArgs : EventArgs
{
	public string[] Names{ get; protected set; }
	
	public UserJoinedArgs( string[] names )
	{
		this.Names = names;
	}
}

public class UserStateChangedArgs : EventArgs
{
	public string[] Names{ get; protected set; }
	public bool[] States{ get; protected set; }
	
	public UserStateChangedArgs( string[] names, bool[] states )
	{
		this.Names = names;
		this.States = states;				
	}
}
