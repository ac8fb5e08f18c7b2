using UnityEngine;

/// <summary>
/// Helpers for transforms.
/// </summary>
public static class TransformExtensions {

	/// <summary>
	/// Puts the transform back at its parent's origin, unrotated and unscaled.
	/// </summary>
	public static void Reset(this Transform trans) {
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
	}
}
