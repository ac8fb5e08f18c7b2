using UnityEngine;

/// <summary>
/// One start-up step of a scene, run in order by LevelInitialization.
/// </summary>
public abstract class Initializer : MonoBehaviour {

	/// <summary>
	/// Starts the step; the coroutine may be null when the step finishes at once.
	/// </summary>
	public abstract Coroutine Initialize();

	public abstract bool Finished { get; }
}
