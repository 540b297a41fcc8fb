/*
 * Shows a splash and starts the game after TimeBeforeClose seconds, or as soon as CloseButton is
 * released, whichever comes first.
 */
using UnityEngine;
using System.Collections;

public class PreSplashScreen : MonoBehaviour
{
    public HUDButton CloseButton;
    public float TimeBeforeClose = 3.0f;
	
	private void Start()
	{
	    CloseButton.OnButtonUp += new HUDButton.OnButtonUpHandler(CloseSplash);
        // Started by name so that CloseSplash can stop it with the same string; StopCoroutine with
        // a string stops only coroutines started by a string.
        StartCoroutine("WaitAndClose");	
	}
	
	private IEnumerator WaitAndClose()
	{
	    yield return new WaitForSeconds(TimeBeforeClose);
        // Detaching the handler keeps a later button release from starting the game a second time.
        CloseButton.OnButtonUp -= new HUDButton.OnButtonUpHandler(CloseSplash);
        StartGame();
	}
	
	private void CloseSplash()
	{
        StopCoroutine("WaitAndClose");
        StartGame();
	}
	
	private void StartGame()
	{
	    GameManager.Instance.StartGame();
	}
}
