// The stand-in engine's settings: where the data folder (persistentDataPath, PlayerPrefs) and the
// game's Resources folder are, and the platform it stands in for. Environment variables
// STANDIN_DATA, STANDIN_RESOURCES and STANDIN_PLATFORM set them.
using System;
using System.IO;

namespace UnityEngine.StandIn
{
	public static class Settings
	{
		static string dataFolder, resourcesFolder;

		/// <summary>The one data folder: Application's paths are folders in it and PlayerPrefs are kept there.</summary>
		public static string DataFolder
		{
			get
			{
				if (dataFolder == null)
					DataFolder = Environment.GetEnvironmentVariable("STANDIN_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
				return dataFolder;
			}
			set { dataFolder = Path.GetFullPath(value); Directory.CreateDirectory(dataFolder); PlayerPrefs.Forget(); }
		}

		/// <summary>The game's Resources folder: STANDIN_RESOURCES, else the Resources folder beside Game.csproj found upwards from here.</summary>
		public static string ResourcesFolder
		{
			get
			{
				if (resourcesFolder != null) return resourcesFolder;
				resourcesFolder = Environment.GetEnvironmentVariable("STANDIN_RESOURCES") ?? FindUp(AppContext.BaseDirectory) ?? FindUp(Directory.GetCurrentDirectory()) ?? "Resources";
				return resourcesFolder;
			}
			set { resourcesFolder = value; }
		}

		/// <summary>What Application.platform says: STANDIN_PLATFORM (a RuntimePlatform name, e.g. Android), else LinuxPlayer.</summary>
		public static RuntimePlatform Platform = Enum.TryParse(Environment.GetEnvironmentVariable("STANDIN_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;

		static string FindUp(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return Path.Combine(d.FullName, "Resources");
			return null;
		}
	}
}
