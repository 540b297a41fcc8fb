// Stand-in for DepthOfFieldScatter (Unity Standard Assets, Image Effects): keeps its values;
// nothing is drawn.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    public Transform focalTransform;
}
