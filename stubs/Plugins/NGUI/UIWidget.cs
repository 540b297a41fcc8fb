// Stand-in for NGUI's UIWidget (NGUI UI library): the base of labels and sprites. It keeps its
// colour and alpha; nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public Transform cachedTransform { get { return transform; } }
}
