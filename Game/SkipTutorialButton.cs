/*
 * Returns to the menu through GameManager when the attached HUDButton is released.
 */
using UnityEngine;

public class SkipTutorialButton : MonoBehaviour
{
	void Start () 
	{
	    GetComponent<HUDButton>().OnButtonUp +=
	        () =>
	        {
                Debug.Log("kliknieto");
                GameManager.Instance.loadMenu();
	        };
	}
}
