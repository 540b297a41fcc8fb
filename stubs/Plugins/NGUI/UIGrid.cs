// Stand-in for NGUI's UIGrid (NGUI UI library): lays out nothing, its children stay where they
// are; a reposition only clears repositionNow.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public bool repositionNow = false;

    public void Reposition()
    {
        repositionNow = false;
    }

    void Update()
    {
        if (repositionNow) Reposition();
    }
}
