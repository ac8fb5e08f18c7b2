using UnityEngine;

/// <summary>
/// Helpers for rectangles on the screen.
/// </summary>
public static class RectExtensions {

	/// <summary>
	/// The rectangle moved so that its centre sits on the point.
	/// </summary>
	public static Rect SetCenter(this Rect rect, Vector2 center) {
		return new Rect(center.x - rect.width * 0.5f, center.y - rect.height * 0.5f, rect.width, rect.height);
	}

	/// <summary>
	/// The screen rectangle, counted from the top of the screen, that a box in the space of the
	/// transform covers as the camera sees it.
	/// </summary>
	public static Rect ScreenRect(this Bounds bounds, Transform space, Camera camera) {
		Vector2 a = ((Vector2)camera.WorldToScreenPoint(space.TransformPoint(bounds.min))).InvertScreenY();
		Vector2 b = ((Vector2)camera.WorldToScreenPoint(space.TransformPoint(bounds.max))).InvertScreenY();
		return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
	}
}
