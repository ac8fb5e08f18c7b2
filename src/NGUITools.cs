using UnityEngine;

/// <summary>
/// Helpers for the objects of the interface.
/// </summary>
public static class NGUITools {

	/// <summary>
	/// Shows or hides an object of the interface with everything below it.
	/// </summary>
	public static void SetActive(GameObject go, bool state) {
		go.SetActive(state);
	}
}
