using UnityEngine;

public class TutorialMenuSwitch : MonoBehaviour 
{
    public GameObject menuPrefab;

    public GameObject garagePrefab;

    public GameType deployTutorial = GameType.WorldPaid;

	// Use this for initialization
	void Awake () 
    {
        // Runs only for the deploy type set in deployTutorial; for any other type this object is
        // switched off.
        if (GameManager.Instance.GameDeployType != deployTutorial)
        {
            gameObject.SetActive(false);
            return;
        }
	    bool tutorialPlayed = PreferencesWrapper.loadBoolPropery("WasTutorialPlayed", false);
        // ChinaF2P builds treat the tutorial as already played.
        tutorialPlayed |= GameType.ChinaF2P == GameManager.Instance.GameDeployType;
        if (!tutorialPlayed)
        {
            // The flag is saved before the garage is built, so the tutorial starts at most once.
            PreferencesWrapper.savePropery("WasTutorialPlayed", true);
            menuPrefab.SetActive(false);
            garagePrefab = Instantiate(garagePrefab) as GameObject;
            var garage = garagePrefab.GetComponent<Garage>();

            var camrot = gameObject.GetComponentInChildren<CameraRotator>();
            camrot.TransformToRotate = garage.TransformToRotate;

            // Needs at least seven ship models in the garage.
            garage.ShipModels[6].SetActive(true);
            

        }
        else
        {
            gameObject.SetActive(false);
        }
	}
}
