// Temporary declarations of the engine types the NGUI replacement needs, until stubs/UnityEngine has them: delete this file then.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Shader : Object { }

	public class Material : Object { }

	public class Font : Object { }
}
