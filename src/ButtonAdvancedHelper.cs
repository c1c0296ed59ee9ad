/*
 * Wraps one GameObject's NGUI button, child label and child sprite, caching the three components
 * once at construction. It exposes accessors for text, sprite, enabled state, collider and click
 * and press callbacks. Every setter does nothing when its cached component is absent, and the
 * getters fall back to null or an empty string. The three-argument constructor also stores a
 * normal and a disabled sprite name, which SetButtonEnable(bool) and _resetSpriteName swap in.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonAdvancedHelper
{
	UnityEngine.GameObject myGameObject;
	private UIButton button;
	private UILabel label;
	protected UISprite _sprite;
	private string spriteName;
	private string disableSpriteName;

	/// <summary>
	/// With a null transform, init is skipped and every cached component stays null.
	/// </summary>
	public ButtonAdvancedHelper(Transform tf)
	{
		if (tf != null)
		{
			myGameObject = tf.gameObject;
			init();
		}
	}

	public ButtonAdvancedHelper(UnityEngine.GameObject go)
	{
		myGameObject = go;
		init();
	}

	/// <summary>
	/// Chains to the GameObject constructor first, so the components are cached before the sprite
	/// names are stored.
	/// </summary>
	public ButtonAdvancedHelper(UnityEngine.GameObject go, string spriteName, string disableSpriteName) : this(go)
	{
		this.spriteName = spriteName;
		this.disableSpriteName = disableSpriteName;
	}

	public UIButton GetUIButton
	{
		get
		{
			return button;
		}
	}

	/// <summary>
	/// Reads and writes the listener that UIEventListener.Get attaches to the object, which is
	/// separate from the UIButton's own onClick list exposed by onClickEvent.
	/// </summary>
	public UIEventListener.VoidDelegate onClick
	{
		get
		{
			return UIEventListener.Get(myGameObject).onClick;
		}
		set
		{
			UIEventListener.Get(myGameObject).onClick = value;
		}
	}

	public UIEventListener.BoolDelegate onPress
	{
		get
		{
			return UIEventListener.Get(myGameObject).onPress;
		}
		set
		{
			UIEventListener.Get(myGameObject).onPress = value;
		}
	}

	/// <summary>
	/// Returns null when the object has no UIButton, so callers must check it before adding
	/// delegates.
	/// </summary>
	public List<EventDelegate> onClickEvent
	{
		get
		{
			if (button != null)
				return button.onClick;

			return null;
		}
	}

	/// <summary>
	/// GetComponentInChildren checks the object itself before its children and returns the first
	/// label and sprite it finds.
	/// </summary>
	private void init()
	{
		if (myGameObject)
		{
			button = myGameObject.GetComponent<UIButton>();
			label = myGameObject.GetComponentInChildren<UILabel>();
			this._sprite = myGameObject.GetComponentInChildren<UISprite>();
		}
	}

	public bool IsEnable
	{
		get
		{
			return (button != null) && button.isEnabled;
		}
	}

    /// <summary>
    /// Unlike the ButtonImage setter, this also records the name as the normal sprite, so a later
    /// SetButtonEnable(true) or _resetSpriteName restores it.
    /// </summary>
    protected void _setButtonInfo( string text, string spriteName )
    {
        if (this.label != null)
            this.label.text = text;

        if (this._sprite != null)
        {
            this.spriteName = spriteName;
            this._sprite.spriteName = spriteName;
        }

    }

    protected void _setButtonEnable( bool isClick )
    {
		if (button != null)
		{
			button.isEnabled = isClick;
		}
    }

    protected void _resetSpriteName()
    {
	    if (this._sprite != null && !string.IsNullOrEmpty(this.spriteName))
	    {
		    this._sprite.spriteName = this.spriteName;
	    }
    }

	/// <summary>
	/// Sets the sprite without updating the stored normal name, so a later SetButtonEnable(bool)
	/// can swap it back.
	/// </summary>
	public void SetButtonEnable(bool isClick, string spriteName)
	{
		if (button != null)
		{
			button.isEnabled = isClick;
		}

		if (this._sprite != null)
			this._sprite.spriteName = spriteName;

	}

	/// <summary>
	/// Example: if the object was built with normal "a" and disabled "b", false shows "b" and true
	/// shows "a". An empty stored name leaves the current sprite as it is.
	/// </summary>
	public void SetButtonEnable(bool isEnable)
	{
		if (button != null)
			button.isEnabled = isEnable;
		if (this._sprite != null)
		{
			if (isEnable)
			{
				if (!string.IsNullOrEmpty(this.spriteName))
					this._sprite.spriteName = this.spriteName;
			}
			else
			{
				if (!string.IsNullOrEmpty(this.disableSpriteName))
					this._sprite.spriteName = this.disableSpriteName;
			}
		}
	}

	public void SetButtonEnableCollider(bool isEnable)
	{
		if (button != null && button.collider != null)
			button.collider.enabled = isEnable;
	}

	public string ButtonText
	{
		get
		{
			if (label != null)
			{
				return label.text;
			}
			return string.Empty;
		}
		set
		{
			if (label != null)
			{
				label.text = value;
			}
		}
	}

	public string ButtonImage
	{
		get
		{
			if (this._sprite != null)
				return this._sprite.spriteName;

			return string.Empty;
		}
		set
		{
			if (this._sprite != null)
				this._sprite.spriteName = value;
		}
	}

	/// <summary>
	/// activeSelf is the object's own flag, so an inactive parent does not affect this comparison.
	/// </summary>
	public void SetActive(bool isActive)
	{
		if (myGameObject)
		{
			if (myGameObject.activeSelf == isActive)
			{
				return;
			}

			myGameObject.SetActive(isActive);
		}
	}
}
