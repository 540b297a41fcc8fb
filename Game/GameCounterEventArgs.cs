using System;

/// <summary>
/// Seconds left before the lobby's game starts.
/// </summary>
public class GameCounterEventArgs : EventArgs
{
	public int Counter { get; protected set; }

	public GameCounterEventArgs(int counter)
	{
		this.Counter = counter;
	}
}
