// Stand-in for NGUI's SpringPanel (NGUI UI library): springs a scrolled panel to a position; here
// the panel is there at once.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        go.transform.localPosition = pos;
        return sp;
    }
}
