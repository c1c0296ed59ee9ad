// The stand-in's art: Resources.Load of a texture, sound, material, shader, font or animation clip
// gives a blank placeholder named after the path (one per path and kind), as the game's art is not here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
	internal static class ArtPlaceholders
	{
		static readonly Dictionary<(string, Type), Object> made = new Dictionary<(string, Type), Object>();

		/// <summary>A Resources loader: a placeholder for art kinds, null for anything else.</summary>
		internal static Object Load(string path, Type type)
		{
			if (type == null || !IsArt(type)) return null;
			if (made.TryGetValue((path, type), out Object o) && Object.Alive(o)) return o;
			string name = Path.GetFileName(path.Replace('\\', '/'));
			if (type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(2, 2) { name = name };
			else if (type == typeof(RenderTexture)) o = new RenderTexture(2, 2, 0) { name = name };
			else if (type == typeof(AudioClip)) o = new AudioClip(name, 0f);
			else if (type == typeof(Material)) o = new Material(Shader.Find("Diffuse")) { name = name };
			else if (type == typeof(Shader)) o = Shader.Find(name);
			else if (type == typeof(Font)) o = new Font(name);
			else if (type == typeof(AnimationClip)) o = new AnimationClip(name, 0f);
			else if (type == typeof(Mesh)) o = new Mesh { name = name };
			if (o != null) made[(path, type)] = o;
			return o;
		}

		internal static bool IsArt(Type type)
		{
			return typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Shader)
				|| type == typeof(Font) || type == typeof(AnimationClip) || type == typeof(Mesh);
		}
	}
}
