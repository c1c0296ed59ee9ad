// Plain stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent, GUIUtility):
// nothing is drawn; the host sees what was shown each frame and clicks buttons by their text
// through UnityEngine.StandIn.GuiInput.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	public sealed class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
			alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}

		public string name { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUIContent
	{
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public string text { get; set; } = "";
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle box { get; set; } = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };
	}

	public class ScriptableObject : Object { }

	public static class GUI
	{
		static GUISkin mSkin;

		public static GUISkin skin { get { return mSkin ?? (mSkin = new GUISkin { name = "GameSkin" }); } set { mSkin = value; } }
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		public static void Label(Rect position, string text) { GuiInput.Shown("label", text); }
		public static void Label(Rect position, string text, GUIStyle style) { GuiInput.Shown("label", text); }
		public static void Label(Rect position, GUIContent content) { GuiInput.Shown("label", content?.text); }
		public static void Box(Rect position, string text) { GuiInput.Shown("box", text); }
		/// <summary>True in the frame after the host clicked a button with this text (once per click).</summary>
		public static bool Button(Rect position, string text) { GuiInput.Shown("button", text); return enabled && GuiInput.Take(text); }
	}

	public static class GUIUtility
	{
		// Unity keeps the system clipboard here; the game reaches it by reflection.
		static string systemCopyBuffer { get; set; } = "";
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The host's side of the immediate-mode GUI: what was shown in the last frame, and button clicks by text.</summary>
	public static class GuiInput
	{
		static readonly List<string> pending = new List<string>();
		static readonly List<string> current = new List<string>();
		static List<string> shown = new List<string>(), lastShown = new List<string>();

		/// <summary>Clicks the OnGUI button with this text: GUI.Button returns true for it in the next frame.</summary>
		public static void Click(string text) { lock (pending) pending.Add(text ?? ""); }

		/// <summary>What the OnGUI code showed in the last frame, as "kind: text" lines (button, label, box).</summary>
		public static IReadOnlyList<string> LastFrame { get { return lastShown; } }

		internal static void BeginFrame()
		{
			current.Clear();
			lock (pending) { current.AddRange(pending); pending.Clear(); }
			shown = new List<string>();
		}
		internal static void EndFrame() { current.Clear(); lastShown = shown; }
		internal static void Reset() { lock (pending) pending.Clear(); current.Clear(); shown = new List<string>(); lastShown = new List<string>(); }

		internal static void Shown(string kind, string text) { shown.Add(kind + ": " + (text ?? "")); }
		internal static bool Take(string text) { return current.Remove(text ?? ""); }
	}
}
