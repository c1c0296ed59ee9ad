// Replacement for NGUI's UIRoot: the top of a UI tree; it scales the tree to the screen and can broadcast a message to all UI.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	/// <summary>Every enabled root.</summary>
	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	/// <summary>The height of the screen in the UI's pixels.</summary>
	public int activeHeight
	{
		get
		{
			int screenHeight = Mathf.Max(2, Screen.height);
			// The stand-in device is a desktop, where ConstrainedOnMobiles scales as Flexible.
			if (scalingStyle != Scaling.Constrained)
				return Mathf.Clamp(screenHeight, minimumHeight, maximumHeight);
			float aspect = Screen.width / (float)screenHeight;
			float designAspect = manualWidth / (float)manualHeight;
			if (fitWidth && fitHeight) return aspect > designAspect ? manualHeight : Mathf.RoundToInt(manualWidth / aspect);
			if (fitWidth) return Mathf.RoundToInt(manualWidth / aspect);
			return manualHeight;
		}
	}

	/// <summary>UI pixels per screen pixel.</summary>
	public float pixelSizeAdjustment { get { return activeHeight / (float)Mathf.Max(2, Screen.height); } }

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start() { UpdateScale(); }
	void Update() { UpdateScale(); }

	/// <summary>Scales the tree so the screen's height spans two units, as the UI camera sees it.</summary>
	void UpdateScale()
	{
		float h = activeHeight;
		if (h <= 0f) return;
		float size = 2f / h;
		Vector3 ls = transform.localScale;
		if (Mathf.Abs(ls.x - size) > float.Epsilon || Mathf.Abs(ls.y - size) > float.Epsilon || Mathf.Abs(ls.z - size) > float.Epsilon)
			transform.localScale = new Vector3(size, size, size);
	}

	/// <summary>Sends the message to every object under every root.</summary>
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in list.ToArray())
			if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}
}
