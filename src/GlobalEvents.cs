using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Typed publish/subscribe between the game's parts. An event reaches the handlers of its own type
/// and of its base types. A handler that is not persistent lasts until the next scene loads; a
/// persistent one lasts for the whole game. A handler whose object was destroyed is dropped.
/// </summary>
public static class GlobalEvents {

	private class Handler {
		public Delegate callback;
		public bool persistent;
	}

	/// <summary>
	/// Lives in the current scene and drops the handlers that are not persistent when the scene goes.
	/// </summary>
	private class SceneWatcher : MonoBehaviour {
		protected void OnDestroy() {
			foreach (var list in handlers.Values) {
				list.RemoveAll(h => !h.persistent);
			}
		}
	}

	private static readonly Dictionary<Type, List<Handler>> handlers = new Dictionary<Type, List<Handler>>();
	private static SceneWatcher watcher;

	public static void Subscribe<T>(Action<T> callback, bool persistent = false) {
		if (watcher == null) {
			watcher = new GameObject("GlobalEvents").AddComponent<SceneWatcher>();
		}
		List<Handler> list;
		if (!handlers.TryGetValue(typeof(T), out list)) {
			handlers[typeof(T)] = list = new List<Handler>();
		}
		list.Add(new Handler { callback = callback, persistent = persistent });
	}

	public static void Unsubscribe<T>(Action<T> callback) {
		List<Handler> list;
		if (handlers.TryGetValue(typeof(T), out list)) {
			list.RemoveAll(h => h.callback.Equals(callback));
		}
	}

	public static void Invoke<T>(T evt) {
		for (Type type = evt.GetType(); type != null && typeof(T).IsAssignableFrom(type); type = type.BaseType) {
			List<Handler> list;
			if (!handlers.TryGetValue(type, out list)) {
				continue;
			}
			list.RemoveAll(h => h.callback.Target is UnityEngine.Object && (UnityEngine.Object)h.callback.Target == null);
			foreach (Handler h in list.ToArray()) {
				if (list.Contains(h)) {
					h.callback.DynamicInvoke(evt);
				}
			}
		}
	}
}
