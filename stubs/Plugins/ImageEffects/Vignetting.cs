// Stand-in for Vignetting (Unity Standard Assets, Image Effects): keeps its values; nothing is
// drawn.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
    public float chromaticAberration;
}
