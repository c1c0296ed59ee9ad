// Replacement for NGUI's TypewriterEffect: reveals its label's text a few characters at a time, then runs onFinished.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] UILabel mLabel;
	[NonSerialized] string mFullText = "";
	[NonSerialized] int mCurrentOffset = 0;
	[NonSerialized] float mNextChar = 0f;
	[NonSerialized] bool mReset = true;
	[NonSerialized] bool mActive = false;

	/// <summary>Starts again from the first character of the label's text (running onFinished of a reveal that was under way).</summary>
	public void ResetToBeginning()
	{
		Finish();
		mReset = true;
		mActive = true;
		mNextChar = 0f;
		mCurrentOffset = 0;
		Update();
	}

	/// <summary>Shows the whole text at once and runs onFinished.</summary>
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (!mReset)
		{
			mCurrentOffset = mFullText.Length;
			if (mLabel != null) mLabel.text = mFullText;
		}
		EventDelegate.Execute(onFinished);
	}

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	void Update()
	{
		if (!mActive) return;
		if (mReset)
		{
			mCurrentOffset = 0;
			mReset = false;
			mLabel = GetComponent<UILabel>();
			mFullText = mLabel != null ? mLabel.text : "";
			mNextChar = 0f;
		}
		if (mLabel == null) { mActive = false; return; }

		float now = Time.unscaledTime;
		while (mCurrentOffset < mFullText.Length && mNextChar <= now)
		{
			mCurrentOffset = NextOffset(mCurrentOffset);
			mNextChar = (mNextChar == 0f ? now : mNextChar) + 1f / Mathf.Max(1, charsPerSecond);
		}
		mLabel.text = mFullText.Substring(0, mCurrentOffset);
		if (mCurrentOffset >= mFullText.Length) Finish();
	}

	/// <summary>The offset after the next shown character: a markup code the label reads comes out whole with it.</summary>
	int NextOffset(int offset)
	{
		if (mLabel.supportEncoding)
		{
			Match m = UILabel.Markup.Match(mFullText, offset);
			while (m.Success && m.Index == offset)
			{
				offset += m.Length;
				m = UILabel.Markup.Match(mFullText, offset);
			}
		}
		return Math.Min(offset + 1, mFullText.Length);
	}
}
