using UnityEngine;

/// <summary>
/// A field that a person types text into.
/// </summary>
public class UIInput : MonoBehaviour {

	public string value = "";
}
