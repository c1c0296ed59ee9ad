// Replacement for NGUI's UIFont: a font asset that forwards to a dynamic font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] Font mDynamicFont;
	[SerializeField] int mDynamicFontSize = 16;
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] UIFont mReplacement;

	public UIFont replacement
	{
		get { return mReplacement; }
		set { mReplacement = value != this ? value : null; }
	}

	public Font dynamicFont
	{
		get { return mReplacement != null ? mReplacement.dynamicFont : mDynamicFont; }
		set { if (mReplacement != null) mReplacement.dynamicFont = value; else mDynamicFont = value; }
	}

	public int defaultSize
	{
		get { return mReplacement != null ? mReplacement.defaultSize : mDynamicFontSize; }
		set { if (mReplacement != null) mReplacement.defaultSize = value; else mDynamicFontSize = value; }
	}

	public bool isDynamic { get { return dynamicFont != null; } }

	public UIAtlas atlas
	{
		get { return mReplacement != null ? mReplacement.atlas : mAtlas; }
		set { if (mReplacement != null) mReplacement.atlas = value; else mAtlas = value; }
	}
}
