// Plain stand-in for Unity's Input: a desktop with no pointer moves. Keys are down only when the host
// presses them through UnityEngine.StandIn.Keys.Press; a touch on the screen only when the host taps
// through UnityEngine.StandIn.Touches.Tap.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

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
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		public static int touchCount { get { return Touches.Current.Length; } }
		public static Touch[] touches { get { return (Touch[])Touches.Current.Clone(); } }
		public static Touch GetTouch(int index) { if (index < 0 || index >= Touches.Current.Length) throw new ArgumentException("Index out of bounds."); return Touches.Current[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return false; } }
		public static bool mousePresent { get { return true; } }
		/// <summary>The pointer rests in the middle of the screen.</summary>
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2, Screen.height / 2, 0f); } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
		public static bool anyKey { get { return Keys.AnyHeld; } }
		public static bool anyKeyDown { get { return Keys.AnyDown; } }
		public static string inputString { get { return ""; } }

		public static bool GetKey(KeyCode key) { return Keys.Held(key); }
		public static bool GetKeyDown(KeyCode key) { return Keys.Down(key); }
		public static bool GetKeyUp(KeyCode key) { return Keys.Up(key); }
		public static bool GetKey(string name) { return GetKey(Keys.Parse(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Keys.Parse(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Keys.Parse(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>Virtual buttons of Unity's default input settings ("Fire1" is the left mouse button or left control...).</summary>
		public static bool GetButton(string buttonName) { return Keys.Button(buttonName, GetKey); }
		public static bool GetButtonDown(string buttonName) { return Keys.Button(buttonName, GetKeyDown); }
		public static bool GetButtonUp(string buttonName) { return Keys.Button(buttonName, GetKeyUp); }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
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
				Current = pending.HasValue ? new[] { new Touch { position = pending.Value, phase = TouchPhase.Began, tapCount = 1 } } : none;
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

		internal static bool Held(KeyCode key) { return down.Contains(key); }
		internal static bool Down(KeyCode key) { return down.Contains(key); }
		internal static bool Up(KeyCode key) { return up.Contains(key); }
		internal static bool AnyHeld { get { return down.Count > 0; } }
		internal static bool AnyDown { get { return down.Count > 0; } }

		internal static KeyCode Parse(string name)
		{
			switch (name)
			{
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "return": case "enter": return KeyCode.Return;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
			}
			if (name != null && name.Length == 1 && char.IsLetterOrDigit(name[0]))
				return char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : KeyCode.A + (char.ToLowerInvariant(name[0]) - 'a');
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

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
