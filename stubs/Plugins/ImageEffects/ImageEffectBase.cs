// Stand-in for ImageEffectBase (Unity Standard Assets, Image Effects): a plain component that is
// switched on and off; nothing is drawn.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
}
