// Plain stand-in for Unity's Application: the platform of the settings (a desktop unless set),
// paths under the stand-in's data folder, scene loading through the stand-in's frame loop, Quit and OpenURL.
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
	}

	public static class Application
	{
		static string Folder(string name)
		{
			string path = Path.Combine(Settings.DataFolder, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("app"); } }
		public static string streamingAssetsPath { get { return Folder("streaming"); } }

		public static RuntimePlatform platform { get { return Settings.Platform; } }
		/// <summary>
		/// Always true in this stub; Unity gives false in the Editor outside Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Fixed to English here, whereas Unity reports the language of the operating system.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static string loadedLevelName { get { return Engine.LoadedScene; } }
		public static void LoadLevel(int index) { Engine.RequestScene(Engine.Scenes[index].Name); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.RequestScene(name);
			Engine.SceneLoaded += Done;
			void Done(string loaded) { op.isDone = true; Engine.SceneLoaded -= Done; }
			return op;
		}

		public static void Quit()
		{
			if (Engine.Quitting) return;
			Engine.Quitting = true;
			foreach (GameObject go in Engine.AllObjects())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken) Engine.Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Only logs the address; Unity hands it to the system to open, such as in a browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}
}
