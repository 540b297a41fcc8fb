using System;

/// <summary>
/// Carries the ship that took a bonus.
/// </summary>
public class BonusTakenEventArgs : EventArgs
{
    public BonusTakenEventArgs(Ship ship)
    {
        Ship = ship;
    }

    public Ship Ship { get; protected set; }
}
