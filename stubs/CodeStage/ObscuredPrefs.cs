// Replacement for the anti-cheat kit's ObscuredPrefs: the same calls, kept in the stand-in
// engine's PlayerPrefs in plain form.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }

		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }

		/// <summary>Booleans are kept as the ints 1 and 0.</summary>
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static bool GetBool(string key, bool defaultValue)
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0 : defaultValue;
		}

		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
	}
}
