// Stand-in for CameraMotionBlur (Unity Standard Assets, Image Effects): keeps its values;
// nothing is drawn.
using UnityEngine;

public class CameraMotionBlur : MonoBehaviour
{
    public float maxVelocity;
}
