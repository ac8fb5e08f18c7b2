using UnityEngine;

/// <summary>
/// Immediate drawing in the world; nothing is drawn.
/// </summary>
public static class GLUtils {

	/// <summary>
	/// Draws a flat quad of the size lying at the position and facing along the direction.
	/// </summary>
	public static void DrawQuad(Vector3 position, Vector3 direction, Vector2 size, Color color) {
	}
}
