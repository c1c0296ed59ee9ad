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

	[NonSerialized] public OnDragFinished onDragFinished;
	/// <summary>An object moved along the bar to the value's place.</summary>
	public Transform thumb;
	/// <summary>When above 1, the value snaps to that many evenly spaced steps.</summary>
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { if (mFG != value) { mFG = value; ForceUpdate(); } }
	}

	public UIWidget backgroundWidget
	{
		get { return mBG; }
		set { if (mBG != value) { mBG = value; ForceUpdate(); } }
	}

	public FillDirection fillDirection
	{
		get { return mFill; }
		set { if (mFill != value) { mFill = value; ForceUpdate(); } }
	}

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			float before = this.value;
			mValue = val;
			if (before == this.value) return;
			ForceUpdate();
			if (current == null && NGUITools.GetActive(this))
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			if (mBG != null) return mBG.alpha;
			return 1f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
			if (thumb != null)
			{
				UIWidget w = thumb.GetComponent<UIWidget>();
				if (w != null) w.alpha = value;
			}
		}
	}

	bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }
	bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }

	protected virtual void Start() { ForceUpdate(); }

	/// <summary>Shows the value: a filled sprite's fill amount, or else the drawn part of the foreground, and the thumb's place.</summary>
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
		if (thumb != null && (mFG != null || mBG != null))
		{
			Vector3[] c = (mFG != null ? mFG : mBG).worldCorners;
			float t = isInverted ? 1f - v : v;
			thumb.position = isHorizontal
				? Vector3.Lerp(Vector3.Lerp(c[0], c[1], 0.5f), Vector3.Lerp(c[2], c[3], 0.5f), t)
				: Vector3.Lerp(Vector3.Lerp(c[0], c[3], 0.5f), Vector3.Lerp(c[1], c[2], 0.5f), t);
		}
	}
}
