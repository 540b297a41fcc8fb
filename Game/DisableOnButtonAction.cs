using System.Collections;
using UnityEngine;

/// <summary>
/// Disables toDisable in response to HUDButton down, up or hover events, each one switched on
/// separately.
/// </summary>
[RequireComponent(typeof(HUDButton))]
public class DisableOnButtonAction : MonoBehaviour
{
	public bool onDown;
	public bool onUp;
	public bool onHover;
	public GameObject toDisable;
	public bool useNGUI = true;
	public bool delayDisable = true;
	public float delayTime = 0.1f;
	
	public bool playTweenForTargetBeforeDisable = false;
	/// <summary>
	/// Set only in Awake, from a UIButtonTween on this object whose target is toDisable; if several
	/// match, the last one wins.
	/// </summary>
	private UIButtonTween toPlayBeforeDisabled = null;
	
	private HUDButton button;
	
	void Awake()
	{
		button = GetComponent<HUDButton>();
		
		if (playTweenForTargetBeforeDisable)
		{
			// playTweenForTargetBeforeDisable is read only in Awake, so changing it later has no
			// effect.
			UIButtonTween[] tweens = GetComponents<UIButtonTween>();
			foreach (var tween in tweens)
			{
				if (tween.tweenTarget == toDisable)
				{
					toPlayBeforeDisabled = tween;
				}
			}
		}
	}

	void OnEnable() 
	{
		// Subscribes in OnEnable and unsubscribes in OnDisable, so events for an inactive
		// component are never received.
		Register();
	} 
	
	void OnDisable() 
	{
		Unregister();
	}
	
	void Register()
	{
		button.OnButtonUp += Up;
		button.OnButtonDown += Down;
		button.OnButtonHover += Hover;
	}
	
	void Unregister()
	{
		button.OnButtonUp -= Up;
		button.OnButtonDown -= Down;
		button.OnButtonHover -= Hover;
	}

	void Up()
	{
		if (onUp && null != toDisable) 
        {
	        DisableGameObject();
	    }
	}
	
	void Down()
	{
		if (onDown && null != toDisable) 
        {
	        DisableGameObject();
	    }
	}
	
	void Hover()
	{
		if (onHover && null != toDisable) 
        {
	        DisableGameObject();
	    }
	}
	
	/// <summary>
	/// Plays the matching tween first, then disables after delayTime when delayDisable is set, so
	/// the tween has time to show.
	/// </summary>
	void DisableGameObject()
	{
		if (null != toDisable)
		{
			if (null != toPlayBeforeDisabled)
			{
				toPlayBeforeDisabled.Play(true);			
			}
			
			if (delayDisable)
			{
				StartCoroutine(DelayedDisable());
			}
			else
			{
				DisableInstantly();
			}
		}		
	}
	
	void DisableInstantly()
	{
		if (useNGUI)
		{
		    NGUITools.SetActive(toDisable, false);
		}
		else
		{
		    toDisable.SetActive(false);
		}
	}
	
	IEnumerator DelayedDisable()
	{
		yield return new WaitForSeconds(delayTime);
		DisableInstantly();
	}
}
