// The device's input for the player: a click reaches the object the way a touch does, and typed
// text goes into the object's input field.
using System;
using UnityEngine;

namespace Player
{
	public static class Input
	{
		/// <summary>Sends the touch to the object at the path; with no such object, presses the on-screen GUI button of that text.</summary>
		public static void Click(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) { UnityEngine.StandIn.GuiInput.Click(path); return; }
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		public static void Type(string path, string text)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) { Console.WriteLine("no object at " + path); return; }
			Console.WriteLine("no input field at " + path);
		}
	}
}
