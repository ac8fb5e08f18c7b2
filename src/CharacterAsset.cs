using UnityEngine;

/// <summary>
/// A character the player can run with; its asset name is its identifier in the save.
/// </summary>
public class CharacterAsset : ScriptableObject {

	[SerializeField] private bool startsLocked;

	public bool StartsLocked {
		get { return startsLocked; }
	}
}
