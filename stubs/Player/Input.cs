// Part of the stand-in for the Unity player: the device's input. A click reaches the object the way
// a touch does, typed text goes into the object's input field, a drag holds a finger on an object and
// moves it, a touch on a 3D object taps the screen where the main camera sees it, a popup list's item
// is chosen with two touches, and the device's back key is the Escape key.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static class Input
	{
		/// <summary>Touches the object at the path; with no such object, presses the on-screen GUI button of that text.</summary>
		public static void Click(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null)
			{
				if (UnityEngine.StandIn.GuiInput.LastFrame.Contains("button: " + path)) UnityEngine.StandIn.GuiInput.Click(path);
				else Console.WriteLine("no object or on-screen button at " + path);
				return;
			}
			if (!UICamera.Tap(go)) Console.WriteLine("the touch does not reach " + path);
		}

		/// <summary>Presses the first object, drags the touch onto the second and lets go there.</summary>
		public static void Drag(string from, string to)
		{
			GameObject a = GameObject.Find(from), b = GameObject.Find(to);
			if (a == null || b == null) { Console.WriteLine("no object at " + (a == null ? from : to)); return; }
			if (!UICamera.Drag(a, b)) Console.WriteLine("the touch does not reach " + from);
		}

		/// <summary>Types the text into the input field at the path (a touch must reach it) and submits it.</summary>
		public static void Type(string path, string text)
		{
			GameObject go = GameObject.Find(path);
			UIInput input = go == null ? null : go.GetComponent<UIInput>();
			if (input == null) { Console.WriteLine("no input field at " + path); return; }
			if (!UICamera.IsTouchable(go)) { Console.WriteLine("the touch does not reach " + path); return; }
			input.value = input.Validate(text);
			input.Submit();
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

		/// <summary>Touches the 3D object at the path: a tap on the screen at the middle of its collider (or its place), as the main camera sees it.</summary>
		public static void Touch(string path)
		{
			GameObject go = GameObject.Find(path);
			Camera camera = Camera.main;
			if (go == null || camera == null) { Console.WriteLine("no object or no camera to touch " + path); return; }
			Collider collider = go.GetComponent<Collider>();
			Vector3 point = camera.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position);
			UnityEngine.StandIn.Touches.Tap(new Vector2(point.x, point.y));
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
