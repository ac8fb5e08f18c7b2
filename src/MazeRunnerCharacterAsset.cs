using System.Collections;
using UnityEngine;

/// <summary>
/// A runner of the maze: the model it is shown and run with, its stats from the config, and its
/// name, which the player may change where the runner allows it (the new name is kept in
/// PlayerPrefs).
/// </summary>
public class MazeRunnerCharacterAsset : CharacterAsset {

	[SerializeField] private GameObject prefab;
	[SerializeField] private SerializedString characterName;
	[SerializeField] private bool canRenameCharacter;

	public GameObject Prefab {
		get { return prefab; }
	}

	public bool CanRenameCharacter {
		get { return canRenameCharacter; }
	}

	/// <summary>
	/// The stats the config gives this runner; all zero before the config has been read.
	/// </summary>
	public CharacterStats Stats {
		get { return CharacterStats.FromHashtable(CharacterAssetLibrary.stats[name] as Hashtable ?? new Hashtable()); }
	}

	public StringItem Name {
		get {
			string renamed = PlayerPrefs.GetString("RunnerName." + name, null);
			return renamed == null ? (StringItem)characterName : new UnlocalizedStringItem(renamed);
		}
		set { PlayerPrefs.SetString("RunnerName." + name, value.Value); }
	}
}
