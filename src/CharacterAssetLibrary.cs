using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset listing every character, in the order they are shown.
/// </summary>
public class CharacterAssetLibrary : ScriptableObject {

	/// <summary>
	/// Each runner's stats by its asset name, as the config gives them.
	/// </summary>
	public static Hashtable stats = new Hashtable();

	[SerializeField] private List<CharacterAsset> characters = new List<CharacterAsset>();

	public List<CharacterAsset> Characters {
		get { return characters; }
	}
}
