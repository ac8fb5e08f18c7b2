using UnityEngine;

/// <summary>
/// The root of the interface: one unit a pixel, with its origin at the centre of the screen.
/// </summary>
public class UICanvas : MonoBehaviour {

	/// <summary>
	/// The world position of a screen point, on the canvas.
	/// </summary>
	public Vector2 CalculatePosition(Vector2 screenPosition) {
		return transform.TransformPoint(new Vector3(screenPosition.x - Screen.width * 0.5f, screenPosition.y - Screen.height * 0.5f, 0f));
	}
}
