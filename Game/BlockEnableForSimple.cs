/*
 * Deactivates its own object on enable in the simple version, unless dontBlock is set.
 */
using UnityEngine;

public class BlockEnableForSimple : MonoBehaviour 
{
	public bool dontBlock = false;
	
	void OnEnable()
	{
		if(GameManager.Instance.IsSimpleVersion && !dontBlock)
		{
			gameObject.SetActive(false);
		}
	}
}
