// Plain stand-in for Unity's PlayerPrefs: ints, floats and strings kept in a file in the
// stand-in's data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> prefs;

		static string FilePath { get { return Path.Combine(Settings.DataFolder, "PlayerPrefs.json"); } }

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string[]>();
				return prefs;
			}
		}

		internal static void Forget() { prefs = null; }

		/// <summary>
		/// Every Set writes the whole file at once; Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
		static string Get(string key, string type) { return Prefs.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void Save()
		{
			if (prefs == null) return;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}
	}
}
