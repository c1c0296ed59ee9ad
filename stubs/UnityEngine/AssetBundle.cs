// Plain stand-in for Unity's AssetBundle. A bundle here is a zip archive whose entries are assets
// at their paths (e.g. "Inside/Font/Font Default.json"): text and bytes load as TextAsset, other
// kinds through the same loaders as Resources (views, art placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public sealed class AssetBundle : Object
	{
		static readonly HashSet<string> loaded = new HashSet<string>();
		/// <summary>Loaders that make an asset of a kind other than text from an entry's path and data (the views' loader may add one).</summary>
		internal static readonly List<Func<string, byte[], Type, Object>> DataLoaders = new List<Func<string, byte[], Type, Object>>();

		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		string source;

		AssetBundle() { }

		internal static bool IsLoaded(string source) { return loaded.Contains(source); }

		/// <summary>Reads a bundle from zip data; null (with an error in the log) if the data is no bundle.</summary>
		internal static AssetBundle FromData(byte[] data, string source)
		{
			var bundle = new AssetBundle { source = source, name = Path.GetFileNameWithoutExtension(source ?? "") };
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (var s = e.Open()) using (var m = new MemoryStream()) { s.CopyTo(m); bundle.entries[e.FullName] = m.ToArray(); }
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("The AssetBundle '" + source + "' can't be loaded because it is not a valid bundle.");
				return null;
			}
			if (source != null) loaded.Add(source);
			return bundle;
		}

		/// <summary>The entry whose path, or file name, without extension, is the asset name.</summary>
		string Entry(string assetName)
		{
			if (assetName == null) return null;
			string n = assetName.Replace('\\', '/');
			foreach (string key in entries.Keys)
			{
				string noExt = Path.ChangeExtension(key, null);
				if (string.Equals(noExt, n, StringComparison.OrdinalIgnoreCase) || string.Equals(key, n, StringComparison.OrdinalIgnoreCase)) return key;
			}
			foreach (string key in entries.Keys)
				if (string.Equals(Path.GetFileNameWithoutExtension(key), Path.GetFileName(n), StringComparison.OrdinalIgnoreCase)) return key;
			return null;
		}
		public Object Load(string name, Type type)
		{
			if (destroyed) return null;
			string key = Entry(name);
			return key == null ? null : Make(key, type);
		}
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			Object asset = Load(name, type);
			return new AssetBundleRequest { asset = asset, isDone = true };
		}
		public Object[] LoadAll(Type type)
		{
			if (destroyed) return new Object[0];
			return entries.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k => Make(k, type)).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
		}

		Object Make(string key, Type type)
		{
			string cacheKey = key + "|" + type.FullName;
			if (made.TryGetValue(cacheKey, out Object o) && Alive(o)) return o;
			string path = Path.ChangeExtension(key, null);
			o = null;
			foreach (var loader in DataLoaders) { o = loader(path, entries[key], type); if (o != null) break; }
			if (o == null && type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(entries[key]) { name = Path.GetFileName(path) };
			if (o == null)
				foreach (var loader in Resources.Loaders) { o = loader(path, type); if (o != null) break; }
			if (o != null) made[cacheKey] = o;
			return o;
		}

		/// <summary>Frees the bundle; with true, the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in made.Values) if (Alive(o)) DestroyImmediate(o);
			made.Clear();
			entries.Clear();
			if (source != null) loaded.Remove(source);
			destroyed = true;
		}

		static uint[] crcTable;
		/// <summary>The CRC-32 of the data, the checksum LoadFromCacheOrDownload compares.</summary>
		internal static uint Crc32(byte[] data)
		{
			if (crcTable == null)
			{
				var t = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[i] = c;
				}
				crcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
