using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys, on the next frame, objects handed over from outside the frame loop (a finalizer's
/// thread, say). Create makes sure the one destroyer is there; it outlives scene loads.
/// </summary>
public class ObjectDestroyer : MonoBehaviour {

	private static ObjectDestroyer instance;
	private static readonly List<Object> doomed = new List<Object>();

	public static void Create() {
		if (instance == null) {
			instance = new GameObject("ObjectDestroyer").AddComponent<ObjectDestroyer>();
			DontDestroyOnLoad(instance.gameObject);
		}
	}

	public static void DestroyObj(Object obj) {
		lock (doomed) {
			doomed.Add(obj);
		}
	}

	protected void Update() {
		lock (doomed) {
			foreach (Object obj in doomed) {
				Destroy(obj);
			}
			doomed.Clear();
		}
	}
}
