/*
 * Start registers the controller through Dallara_Input and launches CheckForControllers, which
 * keeps polling until the component's coroutines stop. Each pass compares the manager's connection
 * report with the Connected flag and acts only on a change, so the log line, the settings flag and
 * the splash instantiation happen once per connect or disconnect.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Polls the DALLARA pad once a second and mirrors its connection state into the game settings,
/// showing a splash screen when a pad appears.
/// </summary>
public class DallaraAndroidControllerListner : MonoBehaviour
{

    public Dallara_ControllerManager DallaraController;
    private DallaraAndroidControl DallaraControll;
    public Dallara_Controller sDallaraController;
    public GameObject SplashScreenPrefab;
    private bool _connected;
    private bool Connected
    {
        get { return _connected; }
        // On a connect, the splash prefab, if assigned, is instantiated only when the settings'
        // control list does not already hold DallaraControll.
        set
        {
            _connected = value;
            if (_connected && 
                    !GameManager.Instance.settings.controls.Contains(DallaraControll))
            {
                if (null != SplashScreenPrefab)
                {
                    Instantiate(SplashScreenPrefab);
                }
            }
            else
            {
                if (!_connected && 
                    GameManager.Instance.settings.controls.Contains(DallaraControll))
                {
                    
                }
            }
        }
    }

    IEnumerator CheckForControllers()
    {
        for (;;)
        {
            var isConnect = DallaraController.isControllerConnected();
            if (!Connected &&
                isConnect)
            {
                     Connected = true;
                    Debug.Log("Connected Device");
                    GameManager.Instance.settings.dallaraAndroidPadConnected = true;
            }
            else
            {
                if (Connected &&
                    !isConnect)
                {
                     Connected = false;
                    Debug.Log("Disconnected device");
                    GameManager.Instance.settings.dallaraAndroidPadConnected = false;
                }
            }
            // The one-second wait sets how fast a change is noticed: up to a second late.
            yield return new WaitForSeconds(1f);
        }
    }

	
	void Start ()
	{
	    Dallara_Input.RegisterDallaraController();
	    StartCoroutine(CheckForControllers());
	}
}
