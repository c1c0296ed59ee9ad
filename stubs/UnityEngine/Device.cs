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
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
		public static float shadowDistance { get; set; } = 40f;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level + 1); }
		public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level - 1); }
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
		public static string deviceModel { get { return "Desktop"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "Stand-in"; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool enabled { get; set; } = true;
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;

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

		public static long spaceOccupied { get { return new DirectoryInfo(Folder).GetFiles().Sum(f => f.Length); } }
		public static long spaceFree { get { return Math.Max(0L, maximumAvailableDiskSpace - spaceOccupied); } }
		public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }
		public static bool CleanCache()
		{
			foreach (FileInfo f in new DirectoryInfo(Folder).GetFiles()) f.Delete();
			return true;
		}
	}
}
