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
}
