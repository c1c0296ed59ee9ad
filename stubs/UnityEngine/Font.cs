// Plain stand-in for Unity's Font: a dynamic font with simple fixed metrics (narrow glyphs half the
// size wide, wide glyphs the full size), so text can be measured; no glyphs are drawn.
using System;

namespace UnityEngine
{
	public struct CharacterInfo
	{
		public int index;
		public Rect uv;
		public Rect vert;
		public float width;
		public int size;
		public FontStyle style;
		public bool flipped;
		public int advance { get { return Mathf.RoundToInt(width); } }
	}

	public sealed class Font : Object
	{
		Material mMaterial;

		public Font() : this("Font") { }
		public Font(string name) { this.name = name; }

		public bool dynamic { get { return true; } }
		public int fontSize { get; set; } = 16;
		public int lineHeight { get { return Mathf.CeilToInt(fontSize * 1.2f); } }
		public int ascent { get { return Mathf.CeilToInt(fontSize * 0.8f); } }
		public Material material
		{
			get
			{
				if (mMaterial == null)
				{
					mMaterial = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" };
					mMaterial.mainTexture = new Texture2D(256, 256) { name = "Font Texture" };
				}
				return mMaterial;
			}
			set { mMaterial = value; }
		}
		public string[] fontNames { get; set; } = new string[0];
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];

		/// <summary>Raised when a font's glyph texture is rebuilt; the stand-in's texture never changes.</summary>
		public static event Action<Font> textureRebuilt;

		/// <summary>The stand-in's glyphs are all ready at once.</summary>
		public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
		public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

		public bool HasCharacter(char c) { return !char.IsControl(c); }

		public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
		/// <summary>Metrics of a glyph at the size (0 = the font's size): narrow glyphs half as wide as the size, wide (East Asian) glyphs as wide as it.</summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			int s = size > 0 ? size : fontSize;
			float w = ch == ' ' ? s * 0.3f : IsWide(ch) ? s : s * 0.5f;
			info = new CharacterInfo
			{
				index = ch, size = size, style = style, width = Mathf.Ceil(w),
				vert = new Rect(0f, -s * 0.2f, Mathf.Ceil(w), -s),
				uv = new Rect(0f, 0f, 0f, 0f)
			};
			return HasCharacter(ch);
		}

		static bool IsWide(char c)
		{
			return (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6);
		}

	}
}
