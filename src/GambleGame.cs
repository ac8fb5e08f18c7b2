using System.Collections;

/// <summary>
/// The spinner game's shared definitions.
/// </summary>
public static class GambleGame {

	/// <summary>
	/// The spinner game's awards table from the downloaded settings.
	/// </summary>
	public static Hashtable configTable;

	/// <summary>
	/// How a perk won for a run combines with the upgrade level it boosts.
	/// </summary>
	public enum PerkCombineType {
		Additive,
	}
}
