/*
 * Activates a target object when HUDButton up, down or hover events fire, each chosen by a flag,
 * and can then play a UIButtonTween aimed at the same object. Handlers are attached in OnEnable
 * and removed in OnDisable, so they react only while this component is enabled. Awake must run
 * first to fetch the button and find the tween.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class EnableOnButtonAction : MonoBehaviour
{
	public bool onDown;
	public bool onUp;
	public bool onHover;
	public GameObject toEnable;
	public bool useNGUI = true;
	public bool delayPlay = true;
	
	public bool playTweenForTargetAfterEnable = false;
	/// <summary>
	/// Stays null unless playTweenForTargetAfterEnable was set when Awake ran.
	/// </summary>
	private UIButtonTween toPlayAfterEnable = null;
	
	private HUDButton button;
	
	void Awake()
	{
		button = GetComponent<HUDButton>();
		
		if (playTweenForTargetAfterEnable)
		{
			UIButtonTween[] tweens = GetComponents<UIButtonTween>();
			foreach (var tween in tweens)
			{
				// If several tweens target toEnable, the last one found is used.
				if (tween.tweenTarget == toEnable)
				{
					toPlayAfterEnable = tween;
				}
			}
		}
	}

	void OnEnable() 
	{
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
		if (onUp && null != toEnable) 
        {
	        EnableGameObject();
	    }
	}
	
	void Down()
	{
		if (onDown && null != toEnable) 
        {
	        EnableGameObject();
	    }
	}
	
	void Hover()
	{
		if (onHover) 
        {
	        EnableGameObject();
	    }
	}
	
	void EnableGameObject()
	{
		if (null != toEnable) 
        {
	        if (useNGUI)
	        {
                NGUITools.SetActive(toEnable, true);
	        }
	        else
	        {
	            toEnable.SetActive(true);
	        }
		    if (null != toPlayAfterEnable)
		    {
                if (delayPlay)
                {
                    StartCoroutine(PlayDelayed());
                }         
                else
                {
                    toPlayAfterEnable.Play(true);
                }
		    }
	    }
	}
	
	IEnumerator PlayDelayed()
	{
		// With delayPlay set, the tween starts 0.1 scaled seconds after activation instead of at
		// once.
		yield return new WaitForSeconds(0.1f);
        toPlayAfterEnable.Play(true);
	}
}
