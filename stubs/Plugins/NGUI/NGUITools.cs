// Stand-in for NGUI's NGUITools (NGUI UI library): the helpers the game calls: children made from
// prefabs, activation, and the UI sound volume (kept; no sound is played).
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;

    /// <summary>A copy of the prefab under the parent, at its origin, unrotated and at scale one.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}
