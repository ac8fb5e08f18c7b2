// Stand-in for the game engine's runtime: the frame loop, scene loading and object life cycle that the
// player (player/) and the tests share. Not part of the engine's API; it does the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		/// Simulated seconds per frame.
		public static float frameDelta = 1f / 30f;
		/// The scenes in build order.
		public static string[] scenes = new string[0];
		/// Gives what builds a scene's root objects, by name; null when the scene is not known.
		public static Func<string, Action> sceneBuilder = name => null;
		/// Set by Application.Quit or when a scene that isn't built is asked for.
		public static bool quit;
		/// Assets that Resources.Load finds by path, besides the text files in resourcesFolder.
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static string resourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		/// New GameObjects are assets (prefabs), outside the scene, while this is set.
		public static bool buildingAssets;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly HashSet<Component> awake = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		static int loading;
		static string pendingScene;
		static AsyncOperation pendingOperation;

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToList(); }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static bool IsAwake(Component c) { return awake.Contains(c); }

		internal static void Added(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (loading > 0) pendingAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (!awake.Add(c)) return;
			Messages.Call(c, "Awake");
			var b = c as Behaviour;
			if (!c.destroyed && (b == null || b.enabled) && c.gameObject.activeInHierarchy) Messages.Call(c, "OnEnable");
		}

		internal static void ActiveChanged(Component c, bool nowActive)
		{
			if (c.gameObject.isAsset) return;
			if (nowActive)
			{
				if (!awake.Contains(c)) { if (loading == 0) Wake(c); }
				else if (!(c is Behaviour) || ((Behaviour)c).enabled) Messages.Call(c, "OnEnable");
			}
			else if (awake.Contains(c))
			{
				if (!(c is Behaviour) || ((Behaviour)c).enabled) Messages.Call(c, "OnDisable");
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			}
		}

		/// Runs build with objects created in it waking together at the end, as a loaded scene does.
		public static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading > 0) return;
			var wake = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (var c in wake) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		/// Makes an asset object (a prefab), outside the scene.
		public static GameObject Prefab(string name, Transform parent = null)
		{
			var go = new GameObject(name, true);
			if (parent != null) go.transform.parent = parent;
			return go;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var go = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = null;
			Build(() =>
			{
				copy = Cloner.Copy(go);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			});
			if (original is GameObject) return copy;
			int index = go.components.IndexOf((Component)original);
			return copy.components[index];
		}

		internal static void ScheduleDestroy(Object obj) { doomed.Add(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList()) DestroyNow(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp == null) { obj.destroyed = true; return; }
			if (awake.Contains(comp) && comp.gameObject.activeInHierarchy && (!(comp is Behaviour) || ((Behaviour)comp).enabled))
				Messages.Call(comp, "OnDisable");
			if (comp is MonoBehaviour) ((MonoBehaviour)comp).StopAllCoroutines();
			if (awake.Remove(comp)) Messages.Call(comp, "OnDestroy");
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
		}

		/// As a scene is left or the engine quits: every object is disabled before any is destroyed, so that an
		/// OnDisable may still call on any other object.
		static void DestroyWhole(List<GameObject> roots)
		{
			foreach (var go in roots) go.SetActive(false);
			foreach (var go in roots) DestroyNow(go);
		}

		internal static void RequestScene(string name, AsyncOperation operation)
		{
			pendingScene = name;
			pendingOperation = operation;
		}

		static void LoadScene(string name)
		{
			pendingScene = null;
			Action build = sceneBuilder(name);
			// A scene that is not known ends the game in the scene that asked for it.
			if (build != null) DestroyWhole(objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList());
			Application.loadedLevel = Array.IndexOf(scenes, name);
			Application.loadedLevelName = name;
			if (build == null) { quit = true; return; }
			Build(build);
			foreach (var c in Behaviours()) Messages.Call(c, "OnLevelWasLoaded", Application.loadedLevel);
		}

		/// Starts the game at the first scene in build order.
		public static void Start(string firstScene = null) { LoadScene(firstScene ?? scenes[0]); }

		static List<MonoBehaviour> Behaviours()
		{
			return SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
				.Where(b => b.enabled && awake.Contains(b)).ToList();
		}

		/// Runs one frame.
		public static void Step()
		{
			Time.Advance(frameDelta);
			foreach (var b in Behaviours().Where(b => !started.Contains(b)))
			{
				started.Add(b);
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Messages.Call(b, "Start");
			}
			WWW.Settle();
			Physics.Simulate();
			Call("Update");
			Resume(false);
			Call("LateUpdate");
			GUILayout.Draw(() => Call("OnGUI", true));
			Resume(true);
			Animation.Advance();
			Input.EndFrame();
			var ending = doomed.ToList();
			doomed.Clear();
			foreach (var obj in ending) DestroyNow(obj);
			if (pendingOperation != null && !pendingOperation.isDone)
			{
				pendingOperation.progress = 0.9f;
				if (!pendingOperation.allowSceneActivation) return;
				pendingOperation.isDone = true;
				pendingOperation.progress = 1;
			}
			if (pendingScene != null) LoadScene(pendingScene);
		}

		/// A GUI message (startedOnly) reaches only behaviours that have had their Start.
		static void Call(string message, bool startedOnly = false)
		{
			foreach (var b in Behaviours())
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && (!startedOnly || started.Contains(b))) Messages.Call(b, message);
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var c in routines.ToList())
				if (c.AtEndOfFrame == endOfFrame && c.Ready) c.Step();
		}

		/// Runs frames until the condition holds, the game quits, or the simulated time runs out.
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!condition())
			{
				if (quit || Time.unscaledTime >= end) return false;
				Step();
			}
			return true;
		}

		/// Ends the game: the quit messages, the objects' end, then the saved preferences.
		public static void Shutdown()
		{
			foreach (var b in Behaviours()) Messages.Call(b, "OnApplicationQuit");
			DestroyWhole(objects.Where(o => o.transform.parent == null).ToList());
			PlayerPrefs.Save();
		}

		/// Clears every object, the time and the input, for a fresh start in the same process.
		public static void Reset()
		{
			foreach (var go in objects.ToList())
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			objects.Clear();
			pendingAwake.Clear();
			awake.Clear();
			started.Clear();
			doomed.Clear();
			routines.Clear();
			assets.Clear();
			pendingScene = null;
			pendingOperation = null;
			quit = false;
			Time.Reset();
			Random.Reseed();
			Input.Reset();
			PlayerPrefs.Load();
		}
	}
}
