using UnityEngine;

/// <summary>
/// An interface screen with a user interface of its own: the screen's child objects are shown
/// while it is active and hidden otherwise.
/// </summary>
public class GUIInterfaceScreen : InterfaceScreen {

	protected virtual void Awake() {
		ShowChildren(false);
	}

	protected override void Activate() {
		ShowChildren(true);
		base.Activate();
	}

	protected override void Deactivate() {
		base.Deactivate();
		ShowChildren(false);
	}

	private void ShowChildren(bool show) {
		foreach (Transform child in transform) {
			child.gameObject.SetActive(show);
		}
	}
}
