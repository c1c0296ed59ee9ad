// Plain stand-ins for Unity's renderers, materials and shaders: they keep their settings and
// property values (a renderer's own material is a copy of the shared one, as in Unity); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		internal Shader(string name) { this.name = name; }

		public int renderQueue { get; internal set; } = 2000;
		public bool isSupported { get { return true; } }

		/// <summary>A shader stand-in for the name; there are no shader programs here, so every name is found.</summary>
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (!found.TryGetValue(name, out Shader s) || !Alive(s))
			{
				s = new Shader(name);
				if (name.Contains("Transparent") || name.Contains("Particles")) s.renderQueue = 3000;
				found[name] = s;
			}
			return s;
		}

		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
				return id;
			}
		}
	}

	public class Material : Object, IPlainCopy
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();
		int mRenderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
			properties["_Color"] = Color.white;
			properties["_MainTex"] = null;
		}
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }
		public int renderQueue
		{
			get { return mRenderQueue >= 0 ? mRenderQueue : shader != null ? shader.renderQueue : 2000; }
			set { mRenderQueue = value; }
		}
		public string[] shaderKeywords { get; set; } = new string[0];

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
		T Get<T>(string key, T fallback) { return properties.TryGetValue(key, out object v) && v is T t ? t : fallback; }

		public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.clear); }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetInt(string propertyName, int value) { properties[propertyName] = (float)value; }
		public int GetInt(string propertyName) { return (int)Get(propertyName, 0f); }
		public void SetVector(string propertyName, Vector4 value) { properties[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 value) { properties[propertyName + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 value) { properties[propertyName + "_ST.scale"] = value; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST.scale", Vector2.one); }

		public void CopyPropertiesFromMaterial(Material source)
		{
			foreach (var pair in source.properties) properties[pair.Key] = pair.Value;
			mRenderQueue = source.mRenderQueue;
			shaderKeywords = (string[])source.shaderKeywords.Clone();
		}

		void IPlainCopy.AfterCopy() { properties = new Dictionary<string, object>(properties); }
	}

	public class Renderer : Component, IClonedComponent
	{
		Material[] mShared;
		bool[] mOwn;

		/// <summary>The materials are art and not in the views: a renderer given none has one blank material, so the game's colour changes have somewhere to go.</summary>
		void EnsureMaterials()
		{
			if (mShared != null) return;
			mShared = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } };
			mOwn = new bool[1];
		}

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; }
		public int lightmapIndex { get; set; } = -1;
		/// <summary>Whether a camera sees it: the stand-in counts an enabled renderer on an active object as seen.</summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		/// <summary>The world bounds: the mesh's bounds placed by the transform, or a point at the object's position.</summary>
		public Bounds bounds
		{
			get
			{
				Mesh mesh = (this as SkinnedMeshRenderer)?.sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = mesh.bounds;
				var world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return world;
			}
		}

		public Material sharedMaterial
		{
			get { EnsureMaterials(); return mShared.Length > 0 ? mShared[0] : null; }
			set { EnsureMaterials(); if (mShared.Length == 0) sharedMaterials = new[] { value }; else { mShared[0] = value; mOwn[0] = false; } }
		}
		public Material[] sharedMaterials
		{
			get { EnsureMaterials(); return (Material[])mShared.Clone(); }
			set { mShared = value == null ? new Material[0] : (Material[])value.Clone(); mOwn = new bool[mShared.Length]; }
		}
		/// <summary>The renderer's own material: on first use a copy of the shared one, as in Unity.</summary>
		public Material material
		{
			get { return OwnMaterial(0); }
			set { sharedMaterial = value; if (mOwn.Length > 0) mOwn[0] = true; }
		}
		public Material[] materials
		{
			get { EnsureMaterials(); for (int i = 0; i < mShared.Length; i++) OwnMaterial(i); return (Material[])mShared.Clone(); }
			set { sharedMaterials = value; for (int i = 0; i < mOwn.Length; i++) mOwn[i] = true; }
		}

		Material OwnMaterial(int index)
		{
			EnsureMaterials();
			if (index >= mShared.Length) return null;
			if (!mOwn[index] && mShared[index] != null)
			{
				mShared[index] = new Material(mShared[index]) { name = mShared[index].name + " (Instance)" };
				mOwn[index] = true;
			}
			mOwn[index] = true;
			return mShared[index];
		}

		void IClonedComponent.CopyTo(Component target, Func<Object, Object> remap)
		{
			var r = (Renderer)target;
			r.mShared = mShared == null ? null : (Material[])mShared.Clone();
			r.mOwn = mShared == null ? null : new bool[mShared.Length];
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public bool updateWhenOffscreen { get; set; }
	}

	public class MeshFilter : Component, IClonedComponent
	{
		Mesh mMesh;
		bool mOwn;

		public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; mOwn = false; } }
		/// <summary>The filter's own mesh: on first use a copy of the shared one (or a new empty mesh), as in Unity.</summary>
		public Mesh mesh
		{
			get
			{
				if (!mOwn || mMesh == null)
				{
					mMesh = mMesh == null ? new Mesh() : mMesh.Copy();
					mOwn = true;
				}
				return mMesh;
			}
			set { mMesh = value; mOwn = true; }
		}

		void IClonedComponent.CopyTo(Component target, Func<Object, Object> remap) { ((MeshFilter)target).mOwn = false; }
	}

	public sealed class Mesh : Object, IPlainCopy
	{
		Vector3[] mVertices = new Vector3[0];
		int[] mTriangles = new int[0];

		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public int vertexCount { get { return mVertices.Length; } }
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = value == null ? new int[0] : (int[])value.Clone(); } }
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }

		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout)
		{
			mVertices = new Vector3[0]; mTriangles = new int[0];
			uv = new Vector2[0]; uv2 = new Vector2[0]; normals = new Vector3[0]; tangents = new Vector4[0];
			colors = new Color[0]; colors32 = new Color32[0];
			bounds = default(Bounds);
		}
		public void RecalculateBounds()
		{
			if (mVertices.Length == 0) { bounds = default(Bounds); return; }
			var b = new Bounds(mVertices[0], Vector3.zero);
			foreach (Vector3 v in mVertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[mVertices.Length];
			for (int i = 0; i + 2 < mTriangles.Length; i += 3)
			{
				int a = mTriangles[i], b = mTriangles[i + 1], c = mTriangles[i + 2];
				Vector3 face = Vector3.Cross(mVertices[b] - mVertices[a], mVertices[c] - mVertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		public void MarkDynamic() { }
		public int[] GetTriangles(int submesh) { return triangles; }
		public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }

		void IPlainCopy.AfterCopy() { mVertices = (Vector3[])mVertices.Clone(); mTriangles = (int[])mTriangles.Clone(); }

		internal Mesh Copy()
		{
			return new Mesh
			{
				name = name + " Instance", mVertices = (Vector3[])mVertices.Clone(), mTriangles = (int[])mTriangles.Clone(),
				uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(), normals = (Vector3[])normals.Clone(), tangents = (Vector4[])tangents.Clone(),
				colors = (Color[])colors.Clone(), colors32 = (Color32[])colors32.Clone(), subMeshCount = subMeshCount, bounds = bounds
			};
		}
	}
}
