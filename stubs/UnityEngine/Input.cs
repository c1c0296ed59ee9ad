// Plain stand-in for Unity's Input: a desktop with no pointer moves. Keys are down only when the host
// presses them through UnityEngine.StandIn.Keys.Press; a touch on the screen only when the host taps
// through UnityEngine.StandIn.Touches.Tap.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		public static int touchCount { get { return Touches.Current.Length; } }
		public static Touch[] touches { get { return (Touch[])Touches.Current.Clone(); } }
		public static Touch GetTouch(int index) { if (index < 0 || index >= Touches.Current.Length) throw new ArgumentException("Index out of bounds."); return Touches.Current[index]; }
		/// <summary>The pointer rests in the middle of the screen.</summary>
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2, Screen.height / 2, 0f); } }
		public static bool GetKeyDown(KeyCode key) { return Keys.Down(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetButtonDown(string buttonName) { return Keys.Button(buttonName, GetKeyDown); }
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The host's touch screen: Tap puts one finger down at a screen point for the next frame (as the left mouse button, the way Unity reports a touch to the mouse calls).</summary>
	public static class Touches
	{
		static readonly Touch[] none = new Touch[0];
		static Vector2? pending;

		internal static Touch[] Current { get; private set; } = none;

		public static void Tap(Vector2 screenPoint)
		{
			lock (none) pending = screenPoint;
			Keys.Press(KeyCode.Mouse0);
		}

		internal static void BeginFrame()
		{
			lock (none)
			{
				Current = pending.HasValue ? new[] { new Touch { position = pending.Value} } : none;
				pending = null;
			}
		}
		internal static void Reset() { lock (none) pending = null; Current = none; }
	}

	/// <summary>The host's keyboard: Press makes a key down for the next frame (and up the frame after).</summary>
	public static class Keys
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		/// <summary>Presses and releases a key: GetKeyDown and GetKey are true in the next frame, GetKeyUp in the one after.</summary>
		public static void Press(KeyCode key) { lock (pressed) pressed.Add(key); }

		internal static void BeginFrame()
		{
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			lock (pressed) { down.UnionWith(pressed); pressed.Clear(); }
		}
		internal static void Reset() { lock (pressed) pressed.Clear(); down.Clear(); up.Clear(); }
		internal static bool Down(KeyCode key) { return down.Contains(key); }

		internal static bool Button(string name, Func<KeyCode, bool> test)
		{
			switch (name)
			{
				case "Fire1": return test(KeyCode.Mouse0) || test(KeyCode.LeftControl);
				case "Fire2": return test(KeyCode.Mouse1) || test(KeyCode.LeftAlt);
				case "Fire3": return test(KeyCode.Mouse2) || test(KeyCode.LeftShift);
				case "Jump": return test(KeyCode.Space);
				case "Submit": return test(KeyCode.Return) || test(KeyCode.Space);
				case "Cancel": return test(KeyCode.Escape);
				default: throw new ArgumentException("Input Button " + name + " is not setup.");
			}
		}
	}
}
