using UnityEngine;

/// <summary>
/// The root of a user interface.
/// </summary>
public class UICanvas : MonoBehaviour {
}
