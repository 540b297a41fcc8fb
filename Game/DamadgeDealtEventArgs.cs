/*
 * Event data that carries the IDestructable target of dealt damage.
 */
using System;
public class DamadgeDealtEventArgs : EventArgs
{
    public DamadgeDealtEventArgs(IDestructable target)
    {
        Target = target;
    }
    /// <summary>
    /// The setter is protected, so only subclasses can change it.
    /// </summary>
    public IDestructable Target { get; protected set; }
}
