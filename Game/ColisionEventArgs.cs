/*
 * Carries the Collision from a physics contact as event data for collision handlers.
 */
using UnityEngine;
using System;

public class ColisionEventArgs : EventArgs
{
    /// <summary>
    /// The class constructor
    /// </summary>
    public ColisionEventArgs(Collision other)
    {
        Other = other;
    }

    public Collision Other { get; protected set; }
}
