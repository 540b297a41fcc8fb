// Stand-in for Dallara_ControllerManager (Dallara gamepad SDK): no pad is ever connected.
using UnityEngine;

public class Dallara_ControllerManager : MonoBehaviour
{
    public bool isControllerConnected()
    {
        return false;
    }
}
