using System;
using UnityEngine;

/// <summary>
/// A button that is checked or not; a tap flips it.
/// </summary>
public class UIToggle : UIButton {

	public event Action<bool> onCheckedChanged = (value) => { };

	[SerializeField]
	private bool isChecked;

	public bool value {
		get { return isChecked; }
		set {
			if (isChecked != value) {
				isChecked = value;
				onCheckedChanged(value);
			}
		}
	}

	protected void Awake() {
		onClick += () => value = !value;
	}
}
