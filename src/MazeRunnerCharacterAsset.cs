using UnityEngine;

/// <summary>
/// A runner of the maze.
/// </summary>
public class MazeRunnerCharacterAsset : CharacterAsset {

	[SerializeField] private GameObject prefab;

	/// <summary>
	/// The character's model, which the runner wears.
	/// </summary>
	public GameObject Prefab {
		get { return prefab; }
	}
}
