// Replacement for NGUI's UIToggle: an on/off switch, optionally one of a group where only one is on; fires onChange when it flips and when it starts.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	/// <summary>Every enabled toggle.</summary>
	public static BetterList<UIToggle> list = new BetterList<UIToggle>();

	/// <summary>The toggle whose onChange list is running; null otherwise.</summary>
	public static UIToggle current;

	/// <summary>Toggles of the same group (other than 0) switch each other off.</summary>
	public int group = 0;
	/// <summary>The widget that shows the on state (its alpha follows the value).</summary>
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool instantTween = false;
	/// <summary>Whether the toggle that is on in a group may be switched off, leaving none on.</summary>
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted = false;

	/// <summary>On or off. Before the toggle has started, setting it only changes how it starts, without onChange.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	bool isColliderEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2 = GetComponent<Collider2D>();
			return col2 == null || col2.enabled;
		}
	}

	/// <summary>The toggle of the group that is on; null when none is.</summary>
	public static UIToggle GetActiveToggle(int group)
	{
		for (int i = 0; i < list.size; i++)
		{
			UIToggle toggle = list[i];
			if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
		}
		return null;
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>As NGUI does, starting sets the start value with onChange (from the other state, so it always fires).</summary>
	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		bool instant = instantTween;
		instantTween = true;
		Set(startsActive);
		instantTween = instant;
	}

	/// <summary>A click flips the toggle (a toggle on in a group stays on unless optionCanBeNone).</summary>
	void OnClick()
	{
		if (enabled && isColliderEnabled) value = !value;
	}

	public void Set(bool state) { Set(state, true); }

	/// <summary>Switches the toggle; switching one of a group on switches the others off first. notify runs onChange.</summary>
	public void Set(bool state, bool notify)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			foreach (UIToggle other in list.ToArray())
				if (other != this && other != null && other.group == group) other.Set(false, notify);
		}

		mIsActive = state;
		if (activeSprite != null)
		{
			if (instantTween || !NGUITools.GetActive(this))
			{
				TweenAlpha running = activeSprite.GetComponent<TweenAlpha>();
				if (running != null) running.enabled = false;
				activeSprite.alpha = state ? 1f : 0f;
			}
			else TweenAlpha.Begin(activeSprite.gameObject, 0.15f, state ? 1f : 0f);
		}

		if (notify && current == null)
		{
			UIToggle before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}
}
