// Plain stand-in for Unity's Camera: its settings are kept, and the conversions between world,
// viewport and screen points are computed for real from its transform; nothing is drawn.
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		/// <summary>The viewport rectangle, in parts of the screen (or of the target texture).</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		/// <summary>How many times Render was asked for; nothing is drawn.</summary>
		public int renderCount { get; private set; }

		float? mAspect;
		public float aspect
		{
			get { if (mAspect.HasValue) return mAspect.Value; Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; }
			set { mAspect = value; }
		}

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		/// <summary>The first enabled, active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}
		public static Camera[] allCameras
		{
			get
			{
				return Engine.AllObjects().Where(g => g.activeInHierarchy)
					.SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).OrderBy(c => c.depth).ToArray();
			}
		}

		public void Render() { renderCount++; }

		// Camera space: the camera's position and rotation (scale is not part of it), looking down +z.
		Vector3 ToCameraSpace(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCameraSpace(Vector3 local) { return transform.position + transform.rotation * local; }

		/// <summary>Half the height and half the width of the view at the given distance.</summary>
		void HalfExtents(float distance, out float halfWidth, out float halfHeight)
		{
			halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			halfWidth = halfHeight * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = ToCameraSpace(position);
			HalfExtents(local.z, out float hw, out float hh);
			float vx = hw == 0f ? 0.5f : 0.5f + local.x / (2f * hw);
			float vy = hh == 0f ? 0.5f : 0.5f + local.y / (2f * hh);
			return new Vector3(vx, vy, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			HalfExtents(position.z, out float hw, out float hh);
			return FromCameraSpace(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			if (orthographic)
				return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * Vector3.forward);
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
