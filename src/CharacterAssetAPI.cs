using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the characters, from the library asset in a resources folder.
/// </summary>
public static class CharacterAssetAPI {

	public static List<CharacterAsset> GetCharacters() {
		return Resources.Load<CharacterAssetLibrary>("CharacterAssetLibrary").Characters;
	}
}
