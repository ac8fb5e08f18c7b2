/// <summary>
/// The spinner game's shared definitions.
/// </summary>
public static class GambleGame {

	/// <summary>
	/// How a perk won for a run combines with the upgrade level it boosts.
	/// </summary>
	public enum PerkCombineType {
		Additive,
		Multiplicative,
	}
}
