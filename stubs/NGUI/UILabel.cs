// Replacement for NGUI's UILabel: a widget that holds text and its look; a label that sizes itself to its text uses an estimate of the glyphs' size.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;
	[SerializeField] bool mApplyGradient = false;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	/// <summary>Markup codes of the label's encoding: [rrggbb], [rrggbbaa], [-], [b], [i], [u], [s], [sub], [sup], [c], [url=...] and their closing forms.</summary>
	internal static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			MarkAsChanged();
			FitToText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize == value) return;
			mFontSize = value;
			MarkAsChanged();
			FitToText();
		}
	}

	/// <summary>Whether the label reads markup codes in its text.</summary>
	public bool supportEncoding
	{
		get { return mEncoding; }
		set { if (mEncoding != value) { mEncoding = value; MarkAsChanged(); FitToText(); } }
	}

	public NGUIText.SymbolStyle symbolStyle
	{
		get { return mSymbols; }
		set { if (mSymbols != value) { mSymbols = value; MarkAsChanged(); } }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { if (mEffectStyle != value) { mEffectStyle = value; MarkAsChanged(); } }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (mEffectColor != value) { mEffectColor = value; if (mEffectStyle != Effect.None) MarkAsChanged(); } }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { if (mEffectDistance != value) { mEffectDistance = value; MarkAsChanged(); } }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { if (mApplyGradient != value) { mApplyGradient = value; MarkAsChanged(); } }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { if (mGradientTop != value) { mGradientTop = value; if (mApplyGradient) MarkAsChanged(); } }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { if (mGradientBottom != value) { mGradientBottom = value; if (mApplyGradient) MarkAsChanged(); } }
	}

	/// <summary>A label that resizes to its text takes the estimated size of its text.</summary>
	void FitToText()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			Vector2 size = Measure(0);
			SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			SetDimensions(mWidth, Mathf.CeilToInt(Measure(mWidth).y));
		}
	}

	/// <summary>Estimates the printed size without glyph data: a wide (East Asian) character is as wide as the font size,
	/// any other half of it; lines break at line breaks and, when maxWidth is above 0, where a line would pass it.</summary>
	Vector2 Measure(int maxWidth)
	{
		string shown = mEncoding ? Markup.Replace(mText, "") : mText;
		if (shown.Length == 0) return new Vector2(0f, 0f);
		float widest = 0f, line = 0f;
		int lines = 1;
		foreach (char ch in shown)
		{
			if (ch == '\n')
			{
				widest = Mathf.Max(widest, line);
				line = 0f;
				lines++;
				continue;
			}
			float w = (ch >= 0x1100 ? mFontSize : mFontSize * 0.5f) + mSpacingX;
			if (maxWidth > 0 && line > 0f && line + w > maxWidth)
			{
				widest = Mathf.Max(widest, line);
				line = 0f;
				lines++;
			}
			line += w;
		}
		widest = Mathf.Max(widest, line);
		if (mMaxLineCount > 0) lines = Mathf.Min(lines, mMaxLineCount);
		return new Vector2(widest, lines * mFontSize + (lines - 1) * mSpacingY);
	}
}
