using UnityEngine;

/// <summary>
/// A layer of the camera rig with one behaviour at a time; a cross-fade blends from the old
/// behaviour's placing to the new one's.
/// </summary>
public class CameraLayer : MonoBehaviour {

	[SerializeField]
	private CameraBehaviour behaviour;

	private CameraBehaviour previous;
	private Timer fade;
	private EasingFunction easing;

	public void CrossFade(CameraBehaviour target, float duration = 1f, EasingFunction easing = null) {
		previous = behaviour;
		behaviour = target;
		fade = new Timer(duration);
		this.easing = easing;
	}

	private static CameraPositioning Place(CameraBehaviour b, CameraPositioning p) {
		return b != null && b.enabled ? b.GetPositionAndOrientation(p) : p;
	}

	public CameraPositioning Apply(CameraPositioning current) {
		CameraPositioning to = Place(behaviour, current);
		if (!fade || previous == null) {
			return to;
		}
		CameraPositioning from = Place(previous, current);
		float t = easing == null ? fade.progress : easing.Ease(fade.progress);
		to.position = Vector3.Lerp(from.position, to.position, t);
		to.rotation = Quaternion.Slerp(from.rotation, to.rotation, t);
		to.fieldOfView = Mathf.Lerp(from.fieldOfView, to.fieldOfView, t);
		return to;
	}
}
