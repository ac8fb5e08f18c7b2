// Stand-in for the publisher's cross-promotion SDK: opens nothing and logs one line per call.
using UnityEngine;

public static class DataToMelriLor {
	public static void MoreGames() {
		Debug.Log("[CrossPromo] More games: nothing to open.");
	}

	public static void TryRunCrossPromo() {
		Debug.Log("[CrossPromo] Cross-promotion: nothing to run.");
	}
}
