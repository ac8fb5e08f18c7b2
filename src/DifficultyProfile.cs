using System;
using UnityEngine;

/// <summary>
/// Difficulty profile, maps by target difficulty offset.
/// </summary>
[Serializable()]
public class DifficultyProfile
{
	/// <summary>
	/// Single entry in the difficulty profile entry
	/// </summary>
	[Serializable()]
	public class DifficultyProfileEntry
	{
		/// <summary>
		/// Offset is difficulty minus target difficulty.
		/// </summary>
		[SerializeField] int difficultyOffset;
		[SerializeField] int weight;

		public DifficultyProfileEntry(int difficultyOffset, int weight)
		{
			this.difficultyOffset = difficultyOffset;
			this.weight = weight;
		}

		public int DifficultyOffset
		{
			get { return difficultyOffset; }
		}

		public int Weight
		{
			get { return weight; }
		}
	}

	/// <summary>
	/// All difficulty profile entries, default difficulty profile weights
	/// </summary>
	[SerializeField]
	DifficultyProfileEntry[] entries = new DifficultyProfileEntry[]
	{
		new DifficultyProfileEntry(-3, 1),
		new DifficultyProfileEntry(-2, 2),
		new DifficultyProfileEntry(-1, 3),
		new DifficultyProfileEntry(0, 5),
		new DifficultyProfileEntry(1, 1)
	};
	
	/// <summary>
	/// Gets the weight for a given difficulty difference.
	/// </summary>
	public int GetWeight(int difficulty, int targetDifficulty)
	{
		// Compute difference
		int difference = difficulty - targetDifficulty;

		// Look for difference
		for (int i = 0; i < entries.Length; i++)
		{
			// The first matching offset wins and unlisted offsets weigh 0; difficulty 4 with
			// target 5 gives -1 and weight 3 under the default entries.
			if (entries[i].DifficultyOffset == difference)
			{
				return entries[i].Weight;
			}
		}

		// No match
		return 0;
	}
}
