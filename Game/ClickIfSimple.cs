/*
 * In the simple version, Start sends OnClick to its own object and then hides the closest object
 * named mainMenuName, searching from this object up through its parents. Nothing happens if no
 * such object is found.
 */
using UnityEngine;
using System.Collections;

public class ClickIfSimple : MonoBehaviour 
{
	string mainMenuName = "01.Main_Menu";
		
	/// <summary>
	/// The field is static, so the five-second throttle covers every instance, and the starting
	/// value of -10 lets the first Start through.
	/// </summary>
	private static float lastClickTime = -10.0f;
	
	void Start()
	{
		if(GameManager.Instance.IsSimpleVersion && (lastClickTime < Time.realtimeSinceStartup - 5.0f))
		{
			lastClickTime = Time.realtimeSinceStartup;
			Debug.Log("Clicking");
			Transform mainMenuBtn = getMainMenu();
			if(null != mainMenuBtn)
			{
				StartCoroutine(deactivate(0.1f, mainMenuBtn.gameObject));
			}
		}
	}
	
	IEnumerator deactivate(float time, GameObject target)
	{
		yield return new WaitForEndOfFrame();
		
		SendMessage("OnClick");
			
		yield return new WaitForEndOfFrame();
		
		yield return new WaitForSeconds(time);
		
		if(null != target)
		{
			target.SetActive(false);
		}
	}
	
	Transform getMainMenu()
	{
		Transform parent = this.transform;
		Transform mainMenuBtn = null;
		
		do
		{
			if(mainMenuName == parent.name)
			{
				mainMenuBtn = parent;
				break;
			}
			parent = parent.parent;
		}while(null != parent);
		
		return mainMenuBtn;
	}
}
