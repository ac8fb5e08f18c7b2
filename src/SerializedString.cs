using System;

/// <summary>
/// Text set in a scene or asset: a key in a string table, or plain text when no key is given.
/// </summary>
[Serializable]
public class SerializedString {

	public string sheet = "runner";
	public string key;
	public string text;

	public string LocalizedKey { get { return key; } }

	public StringItem value {
		get {
			return string.IsNullOrEmpty(key) ? (StringItem)new UnlocalizedStringItem(text) : new Localization.LocalizedStringItem(sheet, key);
		}
	}

	public static implicit operator StringItem(SerializedString s) {
		return s == null ? null : s.value;
	}
}
