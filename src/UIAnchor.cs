using UnityEngine;

/// <summary>
/// Keeps an object at a side or corner of the screen, moved by an offset in pixels.
/// </summary>
public class UIAnchor : MonoBehaviour {

	public enum Side {
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;

	public Vector2 pixelOffset;
}
