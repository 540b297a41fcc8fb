/*
 * Turns NGUI press, hover, click and select messages into delegate callbacks and a
 * SelectionChanged event. Each handler ignores the message while the component is disabled or its
 * object is inactive. OnPress records the pressed state, and IsDown reports that state only while
 * the object is active in the hierarchy and any collider is enabled. OnClick fires OnButtonUp only
 * once that state has been cleared.
 */
using System;
using UnityEngine;

public class HUDButton : MonoBehaviour
{
	public delegate void OnButtonDownHandler();
	public delegate void OnButtonUpHandler();
	public delegate void OnHoverHandler();
	public delegate void OnUnHoverHandler();

	public OnButtonDownHandler OnButtonDown;
	public OnButtonUpHandler OnButtonUp;
	public OnHoverHandler OnButtonHover;
	public OnHoverHandler OnButtonUnHover;
	public UILabel label;
	protected bool isDown = false;

	// Event Handlers
	public event Action<GameObject, bool> SelectionChanged;

	protected virtual void OnSelectionChanged(GameObject sender, bool isSelected)
	{
		if(SelectionChanged != null)
			SelectionChanged(sender, isSelected);
	}

	Collider _collider;
	protected bool isDragged;

	public Boolean IsDown
	{
		get {
			return isDown && gameObject.activeInHierarchy && 
				(_collider == null || _collider.enabled);
		}
	}

	void Start()
	{
		// Looked up once. A null collider is treated as enabled by IsDown, OnPress and OnClick.
		_collider = GetComponent<Collider>();
	}

	protected void OnPress( bool isDown )
	{
		if (!enabled || !gameObject.activeSelf)
			return;

		// The state is stored before the collider and hierarchy checks. A press on a blocked
		// button still updates isDown but does not call OnButtonDown.
		this.isDown = isDown;
		if ( (_collider != null && !_collider.enabled) || !gameObject.activeInHierarchy)
			return;

		if ( isDown && OnButtonDown != null )
		{
			OnButtonDown();
		}
	}

	void OnHover( bool isOver )
	{
		if (!enabled || !gameObject.activeSelf)
			return;

		if (isOver && OnButtonHover != null)
		{
			OnButtonHover();
		}

		if (!isOver && OnButtonUnHover != null)
		{
			OnButtonUnHover();
		}
	}

	void OnClick()
	{
		if (!enabled || !gameObject.activeSelf)
			return;

		// Requires isDown to be false, so the click counts only after OnPress has recorded the
		// release.
		if ((_collider == null || _collider.enabled) && gameObject.activeInHierarchy && !isDown)
		{
			if (OnButtonUp != null)
			{
				isDown = false;
				OnButtonUp();
			}
		}
	}

	void OnDisable()
	{
		// Clears the pressed state so a button disabled while held does not come back as down.
		isDown = false;
	}

	void OnSelect( bool select )
	{
		if (!enabled || !gameObject.activeSelf)
			return;

		OnSelectionChanged( this.gameObject, select);
	}

	void Select()
	{
		if (!enabled || !gameObject.activeSelf)
			return;

		OnSelectionChanged( this.gameObject, true );
	}

	public void setText( String text ) 
	{
		if ( label != null )
			label.text = text;
	}

	public void setText( int number )
	{
		if ( label != null )
			label.text = string.Format( "{0}", number );
	}
}
