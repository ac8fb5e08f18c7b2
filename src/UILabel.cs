using UnityEngine;

/// <summary>
/// A widget that shows a piece of text.
/// </summary>
public class UILabel : UIWidget {

	[SerializeField]
	private SerializedString serializedText = new SerializedString();

	private StringItem item;

	public UIFont font;

	/// <summary>
	/// The text shown; set in the scene, or by code as a string item.
	/// </summary>
	public StringItem text {
		get { return item ?? (item = serializedText.value); }
		set { item = value; }
	}

	/// <summary>
	/// Fills in a {NAME} parameter of the text shown.
	/// </summary>
	public void SetParameter(string name, StringItem value) {
		text.SetParameter(name, value);
	}
}
