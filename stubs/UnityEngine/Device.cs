// Plain stand-ins for Unity's device classes: QualitySettings keeps its settings, SystemInfo
// describes this desktop (the device id is made once and kept in the data folder), Caching keeps
// downloaded asset bundles in a folder there.
using System;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 2;
		public static int vSyncCount { get; set; } = 1;
	}

	public static class SystemInfo
	{
		/// <summary>A stable id for this device: made once and kept in the stand-in's data folder.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Settings.DataFolder, "device-id");
				if (File.Exists(file))
				{
					string id = File.ReadAllText(file).Trim();
					if (id.Length > 0) return id;
				}
				string made = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, made);
				return made;
			}
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool enabled { get; set; } = true;
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;

		/// <summary>The folder where downloaded bundles are kept.</summary>
		internal static string Folder
		{
			get { string dir = Path.Combine(Application.temporaryCachePath, "bundles"); Directory.CreateDirectory(dir); return dir; }
		}
		internal static string FileFor(string url, int version)
		{
			string key = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url))).ToLowerInvariant();
			return Path.Combine(Folder, key + "_" + version);
		}
	}
}
