// Stand-in for the Glow11 glow image effect (namespace Glow11, component Glow11): a plain
// component that the camera switches on and off; nothing is drawn.
using UnityEngine;

namespace Glow11
{
    public class Glow11 : MonoBehaviour
    {
    }
}
