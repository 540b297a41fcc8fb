/*
 * Serializable record of a ghost run: indexes for track, ship and position, a username, a time and
 * an array of GhostInterpolation entries. Each public field also has a property that reads and
 * writes it directly. The id field is private, so Id is its only accessor.
 */
using System;
using System.Xml.Serialization;

[Serializable()]
public class GhostProtocol
{
    private long id;
    public int trackIndex;
    public int shipIndex;
    public int positionIndex;
    public string username;
    public float time;
    /// <summary>
    /// Stays null until it is assigned, because no array is created here.
    /// </summary>
    public GhostInterpolation[] interpolations;
    #region Constructors

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor such as this one to create instances.
    /// </summary>
    public GhostProtocol() { }

    #endregion
    #region Properties

    public long Id
    {
        get { return id; }
        set { id = value; }
    }

    public GhostInterpolation[] Interpolations
    {
        get { return interpolations; }
        set { interpolations = value; }
    }

    public int PositionIndex
    {
        get { return positionIndex; }
        set { positionIndex = value; }
    }

    public int ShipIndex
    {
        get { return shipIndex; }
        set { shipIndex = value; }
    }

    public int TrackIndex
    {
        get { return trackIndex; }
        set { trackIndex = value; }
    }

    public string Username
    {
        get { return username; }
        set { username = value; }
    }
    
    public float Time
    {
        get { return time; }
        set { time = value; }
    }

    #endregion
}
