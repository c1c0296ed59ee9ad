// Replacement for NGUI's UIProgressBar: a value from 0 to 1 shown by how much of the foreground widget is drawn; fires onChange when it changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public delegate void OnDragFinished();

	/// <summary>The bar whose onChange list is running; null otherwise.</summary>
	public static UIProgressBar current;

	/// <summary>Called when the player stops dragging the bar.</summary>
	[NonSerialized] public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { if (mFG != value) { mFG = value; ForceUpdate(); } }
	}

	/// <summary>From 0 to 1. Setting a different one shows it and runs onChange.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			ForceUpdate();
			if (current == null && NGUITools.GetActive(this))
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

	protected virtual void Start() { ForceUpdate(); }

	/// <summary>Shows the value: a filled sprite's fill amount, or else the drawn part of the foreground.</summary>
	public virtual void ForceUpdate()
	{
		float v = value;
		if (mFG != null)
		{
			UIBasicSprite sprite = mFG as UIBasicSprite;
			if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
			{
				sprite.fillAmount = v;
				sprite.invert = isInverted;
			}
			else
			{
				switch (mFill)
				{
					case FillDirection.LeftToRight: mFG.drawRegion = new Vector4(0f, 0f, v, 1f); break;
					case FillDirection.RightToLeft: mFG.drawRegion = new Vector4(1f - v, 0f, 1f, 1f); break;
					case FillDirection.BottomToTop: mFG.drawRegion = new Vector4(0f, 0f, 1f, v); break;
					default: mFG.drawRegion = new Vector4(0f, 1f - v, 1f, 1f); break;
				}
				mFG.MarkAsChanged();
			}
		}
	}
}
