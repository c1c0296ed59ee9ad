// The device's input for the player: a click reaches the object the way a touch does, and typed
// text goes into the object's input field.
using System;
using UnityEngine;

namespace Player
{
	public static class Input
	{
		/// <summary>Touches the object at the path; with no such object, presses the on-screen GUI button of that text.</summary>
		public static void Click(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) { UnityEngine.StandIn.GuiInput.Click(path); return; }
			if (!UICamera.Tap(go)) Console.WriteLine("the touch does not reach " + path);
		}

		/// <summary>Presses the object at the path, drags the finger by (dx, dy) pixels, holds it while the frames run and lets go.</summary>
		public static void Drag(string path, Vector2 delta, Action hold)
		{
			GameObject go = GameObject.Find(path);
			if (go == null || !go.activeInHierarchy) { Console.WriteLine("the touch does not reach " + path); return; }
			UICamera.Notify(go, "OnPress", true);
			UICamera.Notify(go, "OnDrag", delta);
			hold();
			UICamera.Notify(go, "OnPress", false);
		}

		/// <summary>Types the text into the input field at the path and submits it.</summary>
		public static void Type(string path, string text)
		{
			GameObject go = GameObject.Find(path);
			UIInput input = go == null ? null : go.GetComponent<UIInput>();
			if (input == null) { Console.WriteLine("no input field at " + path); return; }
			input.value = input.Validate(text);
			input.Submit();
		}
	}
}
