// Replacement for NGUI's UISpriteAnimation: cycles its sprite through the atlas sprites whose names start with a prefix.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	[NonSerialized] protected UISprite mSprite;
	[NonSerialized] protected float mDelta = 0f;
	[NonSerialized] protected int mIndex = 0;
	[NonSerialized] protected bool mActive = true;
	[NonSerialized] protected List<string> mSpriteNames = new List<string>();

	/// <summary>The start of the names of the frames; changing it picks the frames again, from the first.</summary>
	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix == value) return;
			mPrefix = value;
			RebuildSpriteList();
		}
	}

	protected virtual void Start() { RebuildSpriteList(); }

	/// <summary>Shows the next frame each 1/fps seconds of unscaled time; a one-time animation stops on its last frame.</summary>
	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0 || mSprite == null) return;
		mDelta += Time.unscaledDeltaTime;
		float rate = 1f / mFPS;
		while (mDelta >= rate && mActive)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive) ShowFrame();
		}
	}

	void ShowFrame()
	{
		mSprite.spriteName = mSpriteNames[mIndex];
		if (mSnap) mSprite.MakePixelPerfect();
	}

	/// <summary>Picks the frames: the atlas's sprites whose names start with the prefix, in name order.</summary>
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		mIndex = 0;
		mDelta = 0f;
		mActive = true;
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData sd in mSprite.atlas.spriteList)
			if (sd != null && (string.IsNullOrEmpty(mPrefix) || sd.name.StartsWith(mPrefix, StringComparison.Ordinal)))
				mSpriteNames.Add(sd.name);
		mSpriteNames.Sort(StringComparer.Ordinal);
		if (mSpriteNames.Count > 0) ShowFrame();
	}
}
