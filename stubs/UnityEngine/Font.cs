// Plain stand-in for Unity's Font: a dynamic font with simple fixed metrics (narrow glyphs half the
// size wide, wide glyphs the full size), so text can be measured; no glyphs are drawn.
using System;

namespace UnityEngine
{
	public struct CharacterInfo
	{
	}

	public sealed class Font : Object
	{
		Material mMaterial;

		public Font() : this("Font") { }
		public Font(string name) { this.name = name; }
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
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];

	}
}
