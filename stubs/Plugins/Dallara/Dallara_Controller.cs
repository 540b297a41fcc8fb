// Stand-in for Dallara_Controller (Dallara gamepad SDK): the pad's component; no pad is
// connected, so it holds nothing.
using UnityEngine;

public class Dallara_Controller : MonoBehaviour
{
}
