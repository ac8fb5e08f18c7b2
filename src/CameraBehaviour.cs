using UnityEngine;

/// <summary>
/// One way of placing the camera. Given where the camera would be, it says where it should be; by
/// default that is this object's own place. A disabled behaviour leaves the camera as it is.
/// </summary>
public class CameraBehaviour : MonoBehaviour {

	public virtual CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning) {
		currentPositioning.position = transform.position;
		currentPositioning.rotation = transform.rotation;
		return currentPositioning;
	}

	private Vector3 lastDebugPosition;

	/// <summary>
	/// Traces where the camera goes, in the editor's scene view.
	/// </summary>
	protected void AddDebug(Vector3 position) {
		Debug.DrawLine(lastDebugPosition, position, Color.green, 1f);
		lastDebugPosition = position;
	}
}
