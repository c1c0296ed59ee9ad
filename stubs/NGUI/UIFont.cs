// Replacement for NGUI's UIFont: a font asset that forwards to a dynamic font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] Font mDynamicFont;
	[SerializeField] UIFont mReplacement;

	public Font dynamicFont
	{
		get { return mReplacement != null ? mReplacement.dynamicFont : mDynamicFont; }
		set { if (mReplacement != null) mReplacement.dynamicFont = value; else mDynamicFont = value; }
	}
}
