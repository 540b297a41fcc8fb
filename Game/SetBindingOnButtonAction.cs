using UnityEngine;

/// <summary>
/// Switches on the given pad key bindings when its HUDButton is released, so the pad keys reach
/// the buttons that the click opens (CareerMenu gives each league slot the start-race binding).
/// </summary>
[RequireComponent(typeof(HUDButton))]
public class SetBindingOnButtonAction : MonoBehaviour
{
	public UIButtonKeyBinding[] keyBindings;
	
	private HUDButton button;
	
	void Awake()
	{
		button = GetComponent<HUDButton>();
	}
	
	void OnEnable() 
	{
		button.OnButtonUp += Up;
	} 
	
	void OnDisable() 
	{
		button.OnButtonUp -= Up;
	}
	
	void Up()
	{
		foreach (var keyBinding in keyBindings)
		{
			if (null != keyBinding)
			{
				keyBinding.enabled = true;
			}
		}
	}
}
