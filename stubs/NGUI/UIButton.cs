// Replacement for NGUI's UIButton: a clickable widget that runs its onClick list when clicked while enabled, and shows a sprite per state.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick list is running; null otherwise.</summary>
	public static UIButton current;

	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// A button is switched on and off through its collider. On an object without one, this flag stands in
	// for the collider's enabled state.
	[SerializeField] bool mColliderEnabled = true;
	[NonSerialized] UISprite mSprite;
	[NonSerialized] string mNormalSprite;

	internal bool standInColliderEnabled { get { return mColliderEnabled; } }

	/// <summary>Whether the button takes clicks: it is enabled and its collider is on.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2 = GetComponent<Collider2D>();
			if (col2 != null) return col2.enabled;
			return mColliderEnabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			Collider2D col2 = GetComponent<Collider2D>();
			if (col != null) col.enabled = value;
			else if (col2 != null) col2.enabled = value;
			else mColliderEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite shown in the normal state: the target sprite's name when the button started.</summary>
	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
	}

	public override void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		State before = mState;
		base.SetState(state, instant);
		if (before == mState && mSprite != null && mSprite.spriteName == SpriteFor(mState)) return;
		SetSprite(SpriteFor(mState));
	}

	string SpriteFor(State state)
	{
		string name = state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
		return string.IsNullOrEmpty(name) ? mNormalSprite : name;
	}

	void SetSprite(string name)
	{
		if (mSprite == null || string.IsNullOrEmpty(name) || mSprite.spriteName == name) return;
		mSprite.spriteName = name;
	}

	/// <summary>A click runs the onClick list, unless the button is disabled or another button's list is running.</summary>
	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
