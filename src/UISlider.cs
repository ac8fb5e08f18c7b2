using UnityEngine;

/// <summary>
/// A bar filled from 0 to 1.
/// </summary>
public class UISlider : MonoBehaviour {

	public float value = 1f;
}
