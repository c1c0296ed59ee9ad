// Replacement for NGUI's UIButtonColor: tints a target widget by the button's state (normal, pressed, disabled); the stand-in has no hover.
using System;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	/// <summary>The object whose widget is tinted; this object when not set.</summary>
	public GameObject tweenTarget;
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	/// <summary>Seconds a change of tint takes.</summary>
	public float duration = 0.2f;

	[NonSerialized] protected Color mDefaultColor = Color.white;
	[NonSerialized] protected bool mInitDone = false;
	[NonSerialized] protected UIWidget mWidget;
	[NonSerialized] protected State mState = State.Normal;

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void Awake()
	{
		if (!mInitDone) OnInit();
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	protected virtual void OnEnable()
	{
		if (!mInitDone) OnInit();
		SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && tweenTarget != null) SetState(State.Normal, true);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	/// <summary>Changes the state and tints the target to match, at once or over <see cref="duration"/>.</summary>
	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		if (mState == state) return;
		mState = state;
		UpdateColor(instant);
	}

	public void UpdateColor(bool instant)
	{
		if (tweenTarget == null || mWidget == null) return;
		Color c = mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
		TweenColor tc = tweenTarget.GetComponent<TweenColor>();
		if (instant || duration <= 0f || !tweenTarget.activeInHierarchy)
		{
			if (tc != null) tc.enabled = false;
			mWidget.color = c;
		}
		else TweenColor.Begin(tweenTarget, duration, c);
	}
}
