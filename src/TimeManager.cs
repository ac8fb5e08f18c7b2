using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's time scale as the product of the modifiers that parts of the game hold on it, each
/// under its own key; adding under a key already held replaces that modifier.
/// </summary>
public static class TimeManager {

	private static readonly Dictionary<object, float> modifiers = new Dictionary<object, float>();

	public static void AddTimeModifier(object key, float modifier) {
		modifiers[key] = modifier;
		Apply();
	}

	public static void RemoveTimeModifier(object key) {
		if (key != null) {
			modifiers.Remove(key);
		}
		Apply();
	}

	private static void Apply() {
		float scale = 1f;
		foreach (float modifier in modifiers.Values) {
			scale *= modifier;
		}
		Time.timeScale = scale;
	}
}
