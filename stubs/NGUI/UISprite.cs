// Replacement for NGUI's UISprite: a widget that shows a named sprite of an atlas.
using UnityEngine;

/// <summary>
/// A new atlas leaves an empty sprite name empty here, unlike NGUI, which picks the atlas's first
/// sprite.
/// </summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			MarkAsChanged();
		}
	}

	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	protected override bool TryGetArtSize(out int width, out int height)
	{
		UISpriteData sd = GetAtlasSprite();
		width = sd != null ? sd.width + sd.paddingLeft + sd.paddingRight : 0;
		height = sd != null ? sd.height + sd.paddingTop + sd.paddingBottom : 0;
		return sd != null;
	}
}
