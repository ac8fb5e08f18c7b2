using UnityEngine;

/// <summary>
/// A font that labels show their text in.
/// </summary>
public class UIFont : MonoBehaviour {
}
