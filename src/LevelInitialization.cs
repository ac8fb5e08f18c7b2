using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the scene's initializers one after another, each to its end, and then reports the scene
/// ready. Tagged "LevelInitialization" so screens can wait on it.
/// </summary>
public class LevelInitialization : MonoBehaviour {

	[SerializeField]
	private List<Initializer> initializers = new List<Initializer>();

	public bool Finished { get; private set; }

	protected void Start() {
		StartCoroutine(RunInitializers());
	}

	private IEnumerator RunInitializers() {
		foreach (Initializer initializer in initializers) {
			yield return initializer.Initialize();
			while (!initializer.Finished) {
				yield return null;
			}
			Debug.Log("Initialized: " + initializer.GetType().Name);
		}
		Finished = true;
	}

	/// <summary>
	/// A coroutine that ends when every initializer has finished.
	/// </summary>
	public Coroutine WaitUntilReady() {
		return StartCoroutine(WaitImpl());
	}

	private IEnumerator WaitImpl() {
		while (!Finished) {
			yield return null;
		}
	}
}
