/*
 * Wraps a UILabel so that any value can be written through string.Format, and raises
 * LabelTextChanged after each write. If no label is available yet, the value is cached and written
 * once the Label setter receives one.
 */
using System;
using UnityEngine;

public class HUDLabel : MonoBehaviour
{
	protected UILabel label;
	private object _cachedText;

	public UILabel Label { 
		get { 
			// Looks the label up lazily and assigns it through the setter, which also replays any
			// cached text.
			if(null == label) {
				Label = GetComponent<UILabel>();
			}
			return label; 
		}

		set{ 
			label = value; 
			
			if(_cachedText != null) {
				setText(_cachedText);
			}
		}
	}

	public event EventHandler LabelTextChanged;

	private void Awake() {
		Label = GetComponent<UILabel>();
	}

	public void setText<T>( T text )
	{
		if ( Label != null )
		{
			Label.text = string.Format( "{0}", text );
		} else {
			_cachedText = text;
		}

		OnLabelTextChanged( EventArgs.Empty );
	}

	public void setText<T>( T text, string format )
	{
		if ( Label != null )
		{
			Label.text = string.Format( format, text );
		} else {
			_cachedText = text;
		}

		OnLabelTextChanged( EventArgs.Empty );
	}

	protected virtual void OnLabelTextChanged(EventArgs e)
	{
		if(LabelTextChanged != null) {
			LabelTextChanged(this, e);
		}
	}
}
