// Replacement for NGUI's NGUITools: only the helpers the game calls, and those this replacement uses.
using System.Text;
using UnityEngine;

public static class NGUITools
{
	/// <summary>The size of the screen in pixels.</summary>
	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	/// <summary>A random number from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	/// <summary>The object's path from its root, names joined by '/'.</summary>
	public static string GetHierarchy(GameObject obj)
	{
		if (obj == null) return "";
		var path = new StringBuilder(obj.name);
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path.Insert(0, t.name + "/");
		return path.ToString();
	}

	/// <summary>The first enabled camera that draws the given layer: the UI cameras first, then the others.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uic in UICamera.list)
		{
			Camera cam = uic != null ? uic.cachedCamera : null;
			if (cam != null && cam.isActiveAndEnabled && (cam.cullingMask & mask) != 0) return cam;
		}
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	/// <summary>The component on the object or the nearest of its parents that has one.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
}

/// <summary>Replacement for NGUI's NGUIText: the text settings the game names.</summary>
public static class NGUIText
{
	public enum SymbolStyle { None, Normal, Colored }
}
