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

		internal Shader(string name) { this.name = name; }

		public int renderQueue { get; internal set; } = 2000;

		/// <summary>A shader stand-in for the name; there are no shader programs here, so every name is found.</summary>
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (!found.TryGetValue(name, out Shader s) || !Alive(s))
			{
				s = new Shader(name);
				// The queue is guessed from the name; Unity reads it from the shader's Queue tag.
				if (name.Contains("Transparent") || name.Contains("Particles")) s.renderQueue = 3000;
				found[name] = s;
			}
			return s;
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
		public string[] shaderKeywords { get; set; } = new string[0];
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>
		/// True only for properties set on this material or its defaults, unlike Unity, which asks
		/// whether the shader declares the property.
		/// </summary>
		public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
		T Get<T>(string key, T fallback) { return properties.TryGetValue(key, out object v) && v is T t ? t : fallback; }

		public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.clear); }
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

	/// <summary>
	/// Empty here: Unity's SkinnedMeshRenderer also has members such as sharedMesh and bones.
	/// </summary>
	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>
	/// Vertices and triangles are private fields with no public properties here, unlike Unity's
	/// Mesh, which exposes both.
	/// </summary>
	public sealed class Mesh : Object, IPlainCopy
	{
		Vector3[] mVertices = new Vector3[0];
		int[] mTriangles = new int[0];

		void IPlainCopy.AfterCopy() { mVertices = (Vector3[])mVertices.Clone(); mTriangles = (int[])mTriangles.Clone(); }
	}
}
