using UnityEngine;

/// <summary>
/// A panel whose content a person drags to scroll through it.
/// </summary>
public class UIDraggablePanel : MonoBehaviour {

	private Vector3 startPosition;

	protected void Awake() {
		startPosition = transform.localPosition;
	}

	/// <summary>
	/// Scrolls back to the start of the content.
	/// </summary>
	public void ResetPosition() {
		transform.localPosition = startPosition;
	}

	/// <summary>
	/// Lays the content's grids out again and scrolls back to their start.
	/// </summary>
	public void HopefullyForceReposition() {
		foreach (UIGrid grid in GetComponentsInChildren<UIGrid>()) {
			grid.Reposition();
		}
		ResetPosition();
	}
}
