using System;
using UnityEngine;

/// <summary>
/// A button that is checked or not; a tap flips it. Toggles of one group (other than 0) are
/// checked one at a time: checking one unchecks the others, and a tap does not uncheck it.
/// </summary>
public class UIToggle : UIButton {

	public event Action<bool> onCheckedChanged = (value) => { };

	[SerializeField]
	private bool isChecked;

	[SerializeField]
	private int group;

	public bool value {
		get { return isChecked; }
		set {
			if (isChecked != value) {
				if (value && group != 0) {
					foreach (UIToggle other in FindObjectsOfType(typeof(UIToggle))) {
						if (other.group == group) other.value = false;
					}
				}
				isChecked = value;
				onCheckedChanged(value);
			}
		}
	}

	protected void Awake() {
		onClick += () => value = group != 0 || !value;
	}
}
