/*
 * Keeps GhostInterpolation entries in a list; Interpolations returns a new array copy on each
 * read.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostContainer : MonoBehaviour
{
    public List<GhostInterpolation> interpolations = new List<GhostInterpolation>();

    public GhostInterpolation[] Interpolations
    {
        get { return interpolations.ToArray(); }
    }
}
