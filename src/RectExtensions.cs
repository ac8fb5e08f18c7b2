using UnityEngine;

/// <summary>
/// Rect helpers for drawing.
/// </summary>
public static class RectExtensions {

	/// <summary>
	/// The same size, moved so that its centre is at the given point.
	/// </summary>
	public static Rect SetCenter(Rect rect, Vector2 center) {
		return new Rect(center.x - rect.width / 2, center.y - rect.height / 2, rect.width, rect.height);
	}
}
