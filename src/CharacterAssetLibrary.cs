using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset listing every character, in the order they are shown.
/// </summary>
public class CharacterAssetLibrary : ScriptableObject {

	[SerializeField] private List<CharacterAsset> characters = new List<CharacterAsset>();

	public List<CharacterAsset> Characters {
		get { return characters; }
	}
}
