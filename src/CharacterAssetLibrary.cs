using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset listing every character, in the order they are shown.
/// </summary>
public class CharacterAssetLibrary : ScriptableObject {

	/// The characters' stats table from the downloaded settings.
	public static Hashtable stats;

	[SerializeField] private List<CharacterAsset> characters = new List<CharacterAsset>();

	public List<CharacterAsset> Characters {
		get { return characters; }
	}
}
