// Plain stand-in for Unity's Resources: Load reads Resources/<path>.* from the game's Resources
// folder; text and bytes come back as a TextAsset, art (textures, sounds...) as a blank placeholder,
// and an asset that is not there is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text
		{
			get
			{
				bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
				return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
			}
		}
		public override string ToString() { return text; }
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Loaders for asset kinds other than text, keyed by the asset type they make (views, art placeholders).</summary>
		internal static readonly List<Func<string, Type, Object>> Loaders = new List<Func<string, Type, Object>> { ArtPlaceholders.Load };

		internal static string FindFile(string path)
		{
			string full = Path.Combine(Settings.ResourcesFolder, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (var loader in Loaders)
			{
				Object o = loader(path, systemTypeInstance);
				if (o != null) return o;
			}
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string file = FindFile(path);
			if (file == null) return null;
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Loads at once and returns a request already done, where Unity loads in the background
		/// over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true }; }
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Settings.ResourcesFolder, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type)).Where(o => o != null).ToArray();
		}
		/// <summary>
		/// Does nothing; Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
