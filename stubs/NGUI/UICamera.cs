// Replacement for NGUI's UICamera: the UI's event handler. Touches reach objects as messages (OnPress, OnSelect, OnClick); Tap plays one for the host.
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The state of one touch (or the mouse) while its events are delivered.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public Camera pressedCam;
		public GameObject last;
		public GameObject current;
		public GameObject pressed;
	}

	/// <summary>Every enabled UI camera, in the order they were enabled.</summary>
	public static BetterList<UICamera> list = new BetterList<UICamera>();

	/// <summary>The camera whose event is being delivered; null outside an event.</summary>
	public static UICamera current = null;
	public static Camera currentCamera = null;
	/// <summary>The touch whose event is being delivered; null outside an event.</summary>
	public static MouseOrTouch currentTouch = null;
	public static int currentTouchID = -100;

	static GameObject mSelected;

	/// <summary>Whether the camera takes touches; while off, a touch reaches nothing.</summary>
	public bool useTouch = true;
	/// <summary>Whether several fingers may touch at once (the host plays one touch at a time).</summary>
	public bool allowMultiTouch = true;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	/// <summary>The first enabled UI camera: the one that handles events.</summary>
	public static UICamera eventHandler
	{
		get
		{
			for (int i = 0; i < list.size; i++)
			{
				UICamera cam = list[i];
				if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
			}
			return null;
		}
	}

	public static Camera mainCamera
	{
		get
		{
			UICamera cam = eventHandler;
			return cam != null ? cam.cachedCamera : null;
		}
	}

	/// <summary>True while the current touch is on a UI object.</summary>
	public static bool isOverUI
	{
		get { return currentTouch != null && currentTouch.current != null; }
	}

	/// <summary>The object that has the input focus; changing it sends OnSelect(false) to the old one and OnSelect(true) to the new one.</summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	/// <summary>Finds the UI object under a screen point. The stand-in has no geometry to hit, so nothing is hit.</summary>
	public static bool Raycast(Vector3 inPos)
	{
		return false;
	}

	/// <summary>Sends an event message to an active object.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Plays one touch on the object as the device delivers it: OnPress(true), OnSelect, OnPress(false), then OnClick.
	/// False when the touch cannot reach it (see Touch).
	/// </summary>
	public static bool Tap(GameObject go)
	{
		return Touch(go, touch =>
		{
			Notify(go, "OnPress", true);
			selectedObject = go;
			Notify(go, "OnPress", false);
			if (touch.current == go) Notify(go, "OnClick", null);
		});
	}

	/// <summary>
	/// Plays one drag from an object onto another as the device delivers it: OnPress(true) and OnDragStart on the
	/// first, OnDrag as the touch moves to the second, OnDragOver and OnDrop(first) on the second, then OnDragEnd and
	/// OnPress(false) on the first (no click). False when the touch cannot reach the first or the camera takes no touches.
	/// </summary>
	public static bool Drag(GameObject from, GameObject to)
	{
		if (to == null) return false;
		return Touch(from, touch =>
		{
			Notify(from, "OnPress", true);
			Notify(from, "OnDragStart", null);
			touch.pos = ScreenPoint(to);
			touch.delta = touch.totalDelta = touch.pos - touch.lastPos;
			Notify(from, "OnDrag", touch.delta);
			touch.current = to;
			Notify(to, "OnDragOver", from);
			Notify(to, "OnDrop", from);
			Notify(from, "OnDragEnd", null);
			Notify(from, "OnPress", false);
		});
	}

	/// <summary>
	/// A touch that starts on the object, played with current, currentCamera and currentTouch set meanwhile (and put
	/// back after). False when the touch cannot reach it: the object is inactive, its collider (or, with no collider,
	/// its button's stand-in one) is switched off, or the UI camera takes no touches.
	/// </summary>
	static bool Touch(GameObject go, Action<MouseOrTouch> play)
	{
		if (go == null || !go.activeInHierarchy || !IsTouchable(go)) return false;
		UICamera cam = eventHandler;
		if (cam != null && !cam.useTouch) return false;

		UICamera prevCurrent = current;
		Camera prevCamera = currentCamera;
		MouseOrTouch prevTouch = currentTouch;
		int prevID = currentTouchID;

		var touch = new MouseOrTouch();
		touch.pos = touch.lastPos = ScreenPoint(go);
		touch.current = touch.last = touch.pressed = go;
		touch.pressedCam = cam != null ? cam.cachedCamera : null;

		current = cam;
		currentCamera = touch.pressedCam;
		currentTouch = touch;
		currentTouchID = 0;
		try
		{
			play(touch);
		}
		finally
		{
			current = prevCurrent;
			currentCamera = prevCamera;
			currentTouch = prevTouch;
			currentTouchID = prevID;
		}
		return true;
	}

	/// <summary>
	/// A touch reaches an object through its collider; an object with none counts as touchable, unless a button on it is
	/// switched off. As NGUI's raycast, it passes over what a panel hides with an alpha of 0.
	/// </summary>
	public static bool IsTouchable(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null && panel.alpha < 0.001f) return false;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null) return col.enabled;
		Collider2D col2 = go.GetComponent<Collider2D>();
		if (col2 != null) return col2.enabled;
		foreach (UIButton button in go.GetComponents<UIButton>())
			if (!button.standInColliderEnabled) return false;
		return true;
	}

	/// <summary>Where the object is on the screen: its place in its UI root's pixels around the screen's center.</summary>
	static Vector2 ScreenPoint(GameObject go)
	{
		var center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		if (root == null) return center;
		Vector3 p = go.transform.position;
		Vector3 rootPos = root.transform.position;
		float scale = root.transform.lossyScale.y;
		if (scale == 0f) return center;
		float toScreen = 1f / (scale * root.pixelSizeAdjustment);
		return new Vector2(center.x + (p.x - rootPos.x) * toScreen, center.y + (p.y - rootPos.y) * toScreen);
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}
