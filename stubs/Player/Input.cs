// The device's input for the player: a click reaches the object the way a touch does, typed
// text goes into the object's input field, a popup list's item is chosen with two touches, and the
// device's back key is the Escape key.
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

		/// <summary>Types the text into the input field at the path and submits it.</summary>
		public static void Type(string path, string text)
		{
			GameObject go = GameObject.Find(path);
			UIInput input = go == null ? null : go.GetComponent<UIInput>();
			if (input == null) { Console.WriteLine("no input field at " + path); return; }
			input.value = input.Validate(text);
			input.Submit();
		}

		/// <summary>Opens the popup list at the path with a touch and touches the item of that text in the list it shows.</summary>
		public static void Choose(string path, string item)
		{
			GameObject go = GameObject.Find(path);
			UIPopupList popup = go == null ? null : go.GetComponent<UIPopupList>();
			if (popup == null) { Console.WriteLine("no popup list at " + path); return; }
			if (!popup.isOpen) Click(path);
			Transform choice = popup.isOpen ? (go.transform.parent ?? go.transform).Find("Drop-down List/" + item) : null;
			if (choice == null) { Console.WriteLine("the list of " + path + " has no " + item); return; }
			UICamera.Tap(choice.gameObject);
		}

		/// <summary>Presses the device's back key (Escape): it is down in the next frame.</summary>
		public static void Back()
		{
			UnityEngine.StandIn.Keys.Press(KeyCode.Escape);
		}
	}
}
