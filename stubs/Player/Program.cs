// The stand-in for the Unity player: it loads the first scene, plays what the engine does there,
// runs frames, prints each scene it loads, and reads typed commands as the device's input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
	public static class Program
	{
		/// <summary>Frames the first scene's animation runs before its event calls StartScene.LoadTitle.</summary>
		public const int TitleEventFrame = 60;
		/// <summary>Frames run after the start and after each command, so what it started can settle.</summary>
		public const int SettleFrames = 30;

		public static int Main(string[] args)
		{
			Debug.ShowLogs = args.Contains("--logs");
			Engine.SceneLoaded += name => Console.WriteLine("scene loaded: " + name);
			int login = Array.IndexOf(args, "--login");
			if (login >= 0 && login + 1 < args.Length) SceneTable.LoginType = args[login + 1];
			int scene = Array.IndexOf(args, "--scene");
			if (scene >= 0 && scene + 1 < args.Length) Start(args[scene + 1]);
			else Start();
			string line;
			Console.Write("> ");
			while ((line = Console.ReadLine()) != null)
			{
				// The game may end itself (Application.Quit), as the back key's dialog does.
				if (!Run(line.Trim()) || Engine.Quitting) break;
				Console.Write("> ");
			}
			Application.Quit();
			return 0;
		}

		/// <summary>Loads the first scene and plays its animation event, which starts the title.</summary>
		public static void Start()
		{
			SceneTable.Register();
			Engine.LoadNow(SceneTable.FirstScene);
			Engine.Step(TitleEventFrame);
			GameObject start = GameObject.Find("StartScene");
			if (start != null) start.SendMessage("LoadTitle");
			Engine.Step(SettleFrames);
		}

		/// <summary>Loads the named scene alone, as the editor plays one scene (a developer's test screen).</summary>
		public static void Start(string scene)
		{
			SceneTable.Register();
			Engine.LoadNow(scene);
			Engine.Step(SettleFrames);
		}

		/// <summary>Runs one typed command; false when the player should stop.</summary>
		public static bool Run(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			switch (parts[0])
			{
				case "quit":
					return false;
				case "frames":
					Run(parts.Length > 1 ? int.Parse(parts[1]) : 1);
					return true;
				case "tree":
					foreach (GameObject root in Engine.Roots()) Print(root.transform, 0);
					// What the on-screen GUI showed (the device's dialog, the FPS overlay).
					foreach (string shown in GuiInput.LastFrame) Console.WriteLine("GUI " + shown);
					return true;
				case "click":
					if (parts.Length < 2) break;
					Input.Click(line.Substring(line.IndexOf(' ') + 1).Trim());
					Run(SettleFrames);
					return true;
				case "touch":
					if (parts.Length < 2) break;
					Input.Touch(line.Substring(line.IndexOf(' ') + 1).Trim().Trim('"'));
					Run(SettleFrames);
					return true;
				case "drag":
					// drag <path> <dx> <dy> <frames>, or drag <path> <onto path> to drop it on another object;
					// a path with spaces is written in quotes
					string[] drag = Args(line.Substring(line.IndexOf(' ') + 1));
					if (drag.Length == 2) Input.Drag(drag[0], drag[1]);
					else if (drag.Length == 4) Input.Drag(drag[0], new Vector2(float.Parse(drag[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(drag[2], System.Globalization.CultureInfo.InvariantCulture)), () => Run(int.Parse(drag[3])));
					else break;
					Run(SettleFrames);
					return true;
				case "type":
				case "choose":
					// A path with spaces is written in quotes: type "UI Root/Box/Input" text
					string path, text;
					if (!PathAndText(line, out path, out text)) break;
					if (parts[0] == "type") Input.Type(path, text);
					else Input.Choose(path, text);
					Run(SettleFrames);
					return true;
				case "back":
					Input.Back();
					Run(SettleFrames);
					return true;
			}
			Console.WriteLine("commands: click <path>, type <path> <text>, touch <path> (a 3D object), choose <popup list path> <item>, drag <path> <dx> <dy> <frames>, drag <path> <onto path> (a path with spaces in quotes), back, frames <n>, tree, quit");
			return true;
		}

		/// <summary>The path (in quotes when it has spaces) and the text after it of a command's line.</summary>
		static bool PathAndText(string line, out string path, out string text)
		{
			string rest = line.Substring(line.IndexOf(' ') + 1).TrimStart();
			int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
			path = text = null;
			if (end < 0) return false;
			path = rest.StartsWith("\"") ? rest.Substring(1, end - 1) : rest.Substring(0, end);
			text = rest.Substring(end + 1).Trim();
			return true;
		}

		/// <summary>Runs frames at most one a millisecond, so that what the game waits for (the server's replies) arrives in between.</summary>
		static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Engine.Step();
				System.Threading.Thread.Sleep(1);
			}
		}

		/// <summary>The words of the line; a quoted one may hold spaces.</summary>
		static string[] Args(string line)
		{
			var args = new List<string>();
			string rest = line.Trim();
			while (rest.Length > 0)
			{
				int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
				if (end < 0) end = rest.Length;
				args.Add(rest.StartsWith("\"") ? rest.Substring(1, end - 1) : rest.Substring(0, end));
				rest = end + 1 < rest.Length ? rest.Substring(end + 1).TrimStart() : "";
			}
			return args.ToArray();
		}

		static void Print(Transform t, int depth)
		{
			GameObject go = t.gameObject;
			string text = string.Concat(go.GetComponents<Component>().Select(Text));
			bool hidden = go.GetComponents<UIRect>().Any(rect => rect.alpha < 0.001f);
			Console.WriteLine(new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " (inactive)") + (hidden ? " (hidden)" : "") + text);
			for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
		}

		static string Text(Component c)
		{
			PropertyInfo p = c.GetType().GetProperty("text", typeof(string));
			return p == null ? "" : " \"" + p.GetValue(c) + "\"";
		}
	}
}
