/*
 * Holds a controller reference, a splash-screen prefab and a connection flag.
 */
using UnityEngine;

public class DallaraIOSControllerListner : MonoBehaviour
{

    private MobaIOsControllerControl MobaIosController;
    public PausingSplashScreen SplashScreenPrefab;
    private bool _connected;
}
