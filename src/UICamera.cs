using UnityEngine;

/// <summary>
/// Marks the camera that shows the interface: the root that screens and popups are put under.
/// </summary>
public class UICamera : MonoBehaviour {
}
