using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds children by name at any depth below a transform.
/// </summary>
public static class HandyUtilities
{
    /// <summary>
    /// The first child of that name, depth first; null when there is none.
    /// </summary>
    public static Transform FindChildRecursively(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
                return child;
            Transform found = FindChildRecursively(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Every child of that name, depth first.
    /// </summary>
    public static List<Transform> FindChildsRecursively(Transform parent, string name)
    {
        var found = new List<Transform>();
        foreach (Transform child in parent)
        {
            if (child.name == name)
                found.Add(child);
            found.AddRange(FindChildsRecursively(child, name));
        }
        return found;
    }
}
