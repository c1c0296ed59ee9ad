// Plain stand-in for the Unity player loop: the scene's objects, the MonoBehaviour messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded), coroutines,
// Invoke, Destroy at the end of the frame and scene loading from the host's scene table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	/// <summary>One scene of the host's table: its root objects and the scripts each carries (a script name may be followed by its field values as a JSON object).</summary>
	public sealed class SceneDef
	{
		public readonly string Name;
		public readonly (string name, string[] scripts)[] Roots;
		/// <summary>Views placed in the scene (Resources paths), as a scene holds prefab instances with their data; each is built after the roots.</summary>
		public string[] Views { get; init; } = new string[0];
		public SceneDef(string name, params (string name, string[] scripts)[] roots) { Name = name; Roots = roots; }
	}

	/// <summary>A built-in component (not a script) that does something when its object becomes active, as Unity's play-on-awake settings do.</summary>
	internal interface IActivated
	{
		void Activated();
	}

	public static class Engine
	{
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static string pendingScene;

		/// <summary>The host's scene table, in build order (the index is Application.loadedLevel).</summary>
		public static readonly List<SceneDef> Scenes = new List<SceneDef>();
		/// <summary>The host's tags for scene roots by their names (a scene's marker objects), set as each scene is built.</summary>
		public static readonly Dictionary<string, string> RootTags = new Dictionary<string, string>();
		/// <summary>Raised after a scene is loaded, with its name.</summary>
		public static event Action<string> SceneLoaded;
		/// <summary>Exceptions thrown by scripts' messages and coroutines, which the player logs and goes on after.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static string LoadedScene { get; private set; } = "";
		public static int LoadedIndex { get; private set; } = -1;
		public static bool Quitting { get; internal set; }

		/// <summary>Forgets every object, scene and clock value, for a fresh start (tests).</summary>
		public static void Reset()
		{
			// As in Unity, the program's end tells every script it quits before anything is destroyed.
			if (roots.Any(Object.Alive)) Application.Quit();
			// An OnDestroy may make an object (a singleton's Instance); it goes too, in the next pass.
			for (int pass = 0; pass < 3 && roots.Count > 0; pass++) foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			roots.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			Scenes.Clear();
			RootTags.Clear();
			Errors.Clear();
			SceneLoaded = null;
			LoadedScene = "";
			LoadedIndex = -1;
			Quitting = false;
			Time.Reset();
			Random.Reset();
			PhysicsWorld.Reset();
			GuiInput.Reset();
			Keys.Reset();
			Touches.Reset();
		}

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
		public static IEnumerable<GameObject> Roots() { return roots.Where(Object.Alive).ToArray(); }

		/// <summary>Every live object, parents before children, in scene order.</summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) Collect(root.transform, list);
			return list;
		}
		static void Collect(Transform t, List<GameObject> list)
		{
			if (t.gameObject.destroyed) return;
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray()) Collect(c, list);
		}

		static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			foreach (GameObject go in AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabledRaw && !mb.destroyed) yield return mb;
			}
		}

		public static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type found)) return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = asm.GetType(name, false);
				if (found != null) break;
			}
			if (found == null)
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
					if (found != null) break;
				}
			if (found != null) typeCache[name] = found;
			return found;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsAbstract && !x.ContainsGenericParameters)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) break;
			}
			methodCache[(type, name)] = m;
			return m;
		}

		/// <summary>Calls a script message by name, if the script has it; exceptions are logged, as the player does.</summary>
		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			int n = m.GetParameters().Length;
			object[] pass = n == 0 ? null : Enumerable.Range(0, n).Select(i => i < args.Length ? args[i] : null).ToArray();
			try { return m.Invoke(mb, pass); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
			else if (c is IActivated a && c.gameObject.activeInHierarchy) a.Activated();
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabledRaw && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in Subtree(go))
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
					else if (c is IActivated a && !c.destroyed) a.Activated();
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Subtree(go))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
					{
						mb.StopAllCoroutines();
						if (mb.enabledRaw) Call(mb, "OnDisable");
					}
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			if (!(b is MonoBehaviour mb)) return;
			if (value) Wake(mb);
			else if (mb.awoken) Call(mb, "OnDisable");
		}

		static List<GameObject> Subtree(GameObject go)
		{
			var list = new List<GameObject>();
			Collect(go.transform, list);
			return list;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				// As in Unity, the object's own components go first, then its children: an OnDestroy
				// still finds the children alive.
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				roots.Remove(go);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.awoken)
				{
					if (active && mb.enabledRaw) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
			}
			c.destroyed = true;
		}

		/// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, Destroy and a pending scene load.</summary>
		public static void Step()
		{
			Time.Advance();
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray()) StartIfNeeded(mb);
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray()) if (Live(mb)) Call(mb, "FixedUpdate");
			PhysicsWorld.Step();
			Keys.BeginFrame();
			Touches.BeginFrame();
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray()) if (Live(mb)) { StartIfNeeded(mb); Call(mb, "Update"); }
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray()) RunInvokes(mb);
			foreach (MonoBehaviour mb in CoroutineOwners()) StepCoroutines(mb, false);
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray()) if (Live(mb)) Call(mb, "LateUpdate");
			GuiInput.BeginFrame();
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray()) if (Live(mb)) Call(mb, "OnGUI");
			foreach (MonoBehaviour mb in CoroutineOwners()) StepCoroutines(mb, true);
			GuiInput.EndFrame();
			EndOfFrame();
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs frames until the condition holds or the limit is reached; true if it held.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames = 1000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabledRaw && mb.gameObject.activeInHierarchy; }

		static void StartIfNeeded(MonoBehaviour mb)
		{
			if (mb.started || !Live(mb)) return;
			mb.started = true;
			object result = Call(mb, "Start");
			if (result is IEnumerator routine) mb.StartCoroutine(routine);
		}

		static MonoBehaviour[] CoroutineOwners()
		{
			return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(mb => !mb.destroyed && mb.coroutines.Count > 0).ToArray();
		}

		static void StepCoroutines(MonoBehaviour mb, bool endOfFrame)
		{
			foreach (Coroutine co in mb.coroutines.ToArray())
				if (!co.done && co.Ready(endOfFrame)) co.Step();
			mb.coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes(MonoBehaviour mb)
		{
			foreach (Invocation inv in mb.invocations.ToArray())
			{
				if (inv.due > Time.time || !mb.invocations.Contains(inv)) continue;
				if (inv.repeat >= 0f) inv.due += Mathf.Max(inv.repeat, 0.0001f);
				else mb.invocations.Remove(inv);
				if (Live(mb)) Call(mb, inv.methodName);
			}
		}

		static void EndOfFrame()
		{
			foreach (var entry in destroyQueue.ToArray())
			{
				if (entry.due > Time.time) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.obj);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}
		}

		/// <summary>Asks for a scene; it is loaded at the end of the current frame.</summary>
		internal static void RequestScene(string name)
		{
			if (Scenes.All(s => s.Name != name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScene = name;
		}

		/// <summary>Loads a scene at once: the objects not kept are destroyed, the scene's objects are built and woken, then OnLevelWasLoaded runs.</summary>
		public static void LoadNow(string name)
		{
			SceneDef scene = Scenes.FirstOrDefault(s => s.Name == name);
			if (scene == null) throw new ArgumentException("No scene named " + name + " in the scene table.");
			foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
			destroyQueue.RemoveAll(e => !Object.Alive(e.obj));
			LoadedScene = scene.Name;
			LoadedIndex = Scenes.IndexOf(scene);
			Time.LevelLoaded();
			var built = new List<GameObject>();
			foreach (var root in scene.Roots)
			{
				var go = new GameObject(root.name) { activeSelfRaw = false };
				if (RootTags.TryGetValue(root.name, out string tag)) go.tag = tag;
				foreach (string script in root.scripts)
				{
					// "Type {json}": the script with field values set on it in the editor, given as a view gives them.
					string[] parts = script.Split(' ', 2);
					Type t = FindType(parts[0]) ?? throw new ArgumentException("Script " + script + " of scene " + name + " not found.");
					Component c = go.AddComponent(t);
					if (parts.Length > 1) Views.SetFields(c, parts[1]);
				}
				built.Add(go);
			}
			foreach (string view in scene.Views)
			{
				GameObject template = Resources.Load<GameObject>(view) ?? throw new ArgumentException("View " + view + " of scene " + name + " not found.");
				template.activeSelfRaw = false;
				GameObject go = Object.Instantiate(template);
				template.activeSelfRaw = true;
				go.name = template.name;
				built.Add(go);
			}
			// As in Unity, every object of the scene is active before the first Awake runs, so Awake can find the others.
			foreach (GameObject go in built) go.activeSelfRaw = true;
			foreach (GameObject go in built) Activate(go);
			foreach (MonoBehaviour mb in ActiveBehaviours().ToArray()) Call(mb, "OnLevelWasLoaded", LoadedIndex);
			SceneLoaded?.Invoke(scene.Name);
		}
	}
}
