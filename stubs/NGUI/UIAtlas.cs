// Replacement for NGUI's UIAtlas and UISpriteData: a named list of sprites and the material they are drawn with.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
	public int borderLeft = 0;
	public int borderRight = 0;
	public int borderTop = 0;
	public int borderBottom = 0;
	public int paddingLeft = 0;
	public int paddingRight = 0;
	public int paddingTop = 0;
	public int paddingBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] float mPixelSize = 1f;
	[SerializeField] UIAtlas mReplacement;

	/// <summary>The atlas this one forwards to, if any.</summary>
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value != this ? value : null; }
	}

	public Material spriteMaterial
	{
		get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
		set { if (mReplacement != null) mReplacement.spriteMaterial = value; else material = value; }
	}

	public List<UISpriteData> spriteList
	{
		get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
		set { if (mReplacement != null) mReplacement.spriteList = value; else mSprites = value ?? new List<UISpriteData>(); }
	}

	public float pixelSize
	{
		get { return mReplacement != null ? mReplacement.pixelSize : mPixelSize; }
		set { if (mReplacement != null) mReplacement.pixelSize = value; else mPixelSize = Mathf.Clamp(value, 0.25f, 4f); }
	}

	/// <summary>The sprite of that name; null when the atlas has none.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in mSprites)
			if (sd != null && sd.name == name) return sd;
		return null;
	}

	/// <summary>The names of the sprites, sorted.</summary>
	public List<string> GetListOfSprites()
	{
		var names = new List<string>();
		foreach (UISpriteData sd in spriteList) if (sd != null && !string.IsNullOrEmpty(sd.name)) names.Add(sd.name);
		names.Sort(StringComparer.Ordinal);
		return names;
	}
}
