using UnityEngine;

/// <summary>
/// Small sums on vectors that the engine does not have.
/// </summary>
public static class Math {

	/// <summary>
	/// The point half way between two points.
	/// </summary>
	public static Vector3 Average(Vector3 a, Vector3 b) {
		return (a + b) * 0.5f;
	}

	/// <summary>
	/// The vector with its x dropped.
	/// </summary>
	public static Vector3 FlattenX(this Vector3 v) {
		return new Vector3(0f, v.y, v.z);
	}

	/// <summary>
	/// The vector with its y dropped: its part on the ground.
	/// </summary>
	public static Vector3 FlattenY(this Vector3 v) {
		return new Vector3(v.x, 0f, v.z);
	}

	/// <summary>
	/// A screen point counted from the top of the screen instead of the bottom, or back.
	/// </summary>
	public static Vector2 InvertScreenY(this Vector2 v) {
		return new Vector2(v.x, Screen.height - v.y);
	}
}
