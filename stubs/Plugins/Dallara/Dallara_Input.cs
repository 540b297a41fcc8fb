// Stand-in for Dallara_Input (Dallara gamepad SDK): the members of UnityEngine.Input that the game
// reads through it, forwarded to UnityEngine.Input, plus RegisterDallaraController. No pad is
// connected, so only the engine's keys, axes, mouse and touches answer.
using UnityEngine;

public static class Dallara_Input
{
    public static void RegisterDallaraController()
    {
        Debug.Log("Dallara_Input: controller registered, no pad connected");
    }

    public static bool anyKeyDown { get { return Input.anyKeyDown; } }
    public static Touch[] touches { get { return Input.touches; } }
    public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
    public static bool GetKey(KeyCode key) { return Input.GetKey(key); }
    public static bool GetKeyDown(KeyCode key) { return Input.GetKeyDown(key); }
    public static bool GetKeyUp(KeyCode key) { return Input.GetKeyUp(key); }
    public static bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
}
