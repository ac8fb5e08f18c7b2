using UnityEngine;

/// <summary>
/// Marks the camera that shows the interface: the root that screens and popups are put under.
/// </summary>
public class UICamera : MonoBehaviour {

	/// <summary>
	/// The object of the interface that the current touch landed on, if any: such a touch goes to
	/// that object alone, and is no swipe or tap on what lies behind.
	/// </summary>
	public static GameObject hoveredObject;
}
