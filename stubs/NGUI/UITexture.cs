// Replacement for NGUI's UITexture: a widget that shows a whole texture, or the uvRect part of it.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}

	public Material material
	{
		get { return mMat; }
		set { if (mMat != value) { mMat = value; MarkAsChanged(); } }
	}

	public Shader shader
	{
		get { return mShader; }
		set { if (mShader != value) { mShader = value; MarkAsChanged(); } }
	}

	/// <summary>The part of the texture shown, in texture coordinates from 0 to 1.</summary>
	public Rect uvRect
	{
		get { return mRect; }
		set { if (mRect != value) { mRect = value; MarkAsChanged(); } }
	}

	protected override bool TryGetArtSize(out int width, out int height)
	{
		width = mTexture != null ? Mathf.RoundToInt(mTexture.width * mRect.width) : 0;
		height = mTexture != null ? Mathf.RoundToInt(mTexture.height * mRect.height) : 0;
		return mTexture != null;
	}
}
