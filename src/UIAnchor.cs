using UnityEngine;

/// <summary>
/// Where an object of the interface keeps to on the screen, moved by an offset in pixels; it keeps
/// its state and moves nothing.
/// </summary>
public class UIAnchor : MonoBehaviour {

	public enum Side {
		Bottom,
		Center,
	}

	public Side side = Side.Center;

	public Vector2 pixelOffset;
}
