// Plain stand-ins for Unity's Texture, Texture2D and RenderTexture: sizes and settings are kept,
// a Texture2D holds real pixels (PNG/JPG read with StbImageSharp, PNG written with StbImageWriteSharp);
// a render texture stays blank, as nothing is drawn.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
	}

	public sealed class Texture2D : Texture, IPlainCopy
	{
		Color32[] pixels;
		int mWidth, mHeight;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
			SetSize(width, height);
		}

		public override int width { get { return mWidth; } set { throw new NotSupportedException("Texture2D's width is set by Resize."); } }
		public override int height { get { return mHeight; } set { throw new NotSupportedException("Texture2D's height is set by Resize."); } }
		public int mipmapCount { get; private set; }
		/// <summary>How many times Apply was called (the upload to the graphics card that a real engine does).</summary>
		public int appliedCount { get; private set; }

		void SetSize(int w, int h)
		{
			mWidth = Math.Max(0, w); mHeight = Math.Max(0, h);
			pixels = new Color32[mWidth * mHeight];
		}
		public void Apply() { appliedCount++; }
		public void Apply(bool updateMipmaps) { Apply(); }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { Apply(); }

		/// <summary>Reads PNG or JPG data into the texture, which takes the image's size; false (and a small blank texture) if the data is not an image.</summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try { image = data == null || data.Length == 0 ? null : ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { image = null; }
			if (image == null) { SetSize(8, 8); return false; }
			SetSize(image.Width, image.Height);
			// Image rows come top first; Unity's textures keep the bottom row first.
			for (int y = 0; y < mHeight; y++)
				for (int x = 0; x < mWidth; x++)
				{
					int s = ((mHeight - 1 - y) * mWidth + x) * 4;
					pixels[y * mWidth + x] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
				}
			Apply();
			return true;
		}

		/// <summary>The texture as PNG data.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new byte[mWidth * mHeight * 4];
			for (int y = 0; y < mHeight; y++)
				for (int x = 0; x < mWidth; x++)
				{
					Color32 c = pixels[(mHeight - 1 - y) * mWidth + x];
					int d = (y * mWidth + x) * 4;
					raw[d] = c.r; raw[d + 1] = c.g; raw[d + 2] = c.b; raw[d + 3] = c.a;
				}
			using (var stream = new MemoryStream())
			{
				new ImageWriter().WritePng(raw, mWidth, mHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}

		void IPlainCopy.AfterCopy() { pixels = (Color32[])pixels.Clone(); }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width; this.height = height; this.format = format;
		}
		public RenderTextureFormat format { get; set; }
		public bool generateMips { get; set; } = true;
		public bool isPowerOfTwo { get; set; }

		/// <summary>The render texture cameras draw into when their target is none; the stand-in draws nothing.</summary>
		public static RenderTexture active { get; set; }
	}
}
