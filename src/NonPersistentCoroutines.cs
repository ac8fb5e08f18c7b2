using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no object of its own, on an object of the current scene, so
/// they stop when the scene goes.
/// </summary>
public class NonPersistentCoroutines : MonoBehaviour {

	private static NonPersistentCoroutines instance;

	public static Coroutine Run(IEnumerator routine) {
		if (instance == null) {
			instance = new GameObject("NonPersistentCoroutines").AddComponent<NonPersistentCoroutines>();
		}
		return instance.StartCoroutine(routine);
	}
}
