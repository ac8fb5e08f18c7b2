using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no object of its own, on an object that lasts for the whole
/// game.
/// </summary>
public class Coroutines : MonoBehaviour {

	private static Coroutines instance;

	public static Coroutine Run(IEnumerator routine) {
		if (instance == null) {
			instance = new GameObject("Coroutines").AddComponent<Coroutines>();
			DontDestroyOnLoad(instance.gameObject);
		}
		return instance.StartCoroutine(routine);
	}
}
