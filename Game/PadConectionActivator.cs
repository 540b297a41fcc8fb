/*
 * Deactivates every object in ObjectsToActivateWhenPadConnected at Start and exposes a static key
 * string and a splash-screen prefab reference.
 */
using UnityEngine;

public class PadConectionActivator : MonoBehaviour
{

    public static string PAD_SPLASH_SHOW = "pad_splash_was_show";
    private bool _connected;
    public PausingSplashScreen padSplashScreenPref;

    public GameObject[] ObjectsToActivateWhenPadConnected;

    void Start()
    {
        foreach (var o in ObjectsToActivateWhenPadConnected)
        {
            o.SetActive(false);
        }
    }
}
