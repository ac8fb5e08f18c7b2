/*
 * Wraps a DifficultyProfile in a ScriptableObject so it can be stored as an asset.
 */
using UnityEngine;

public class DifficultyProfileAsset : ScriptableObject
{
	[SerializeField] DifficultyProfile difficultyProfile = new DifficultyProfile();

	public DifficultyProfile DifficultyProfile
	{
		get { return difficultyProfile; }
	}
}
