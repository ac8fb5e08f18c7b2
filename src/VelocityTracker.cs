using UnityEngine;

/// <summary>
/// Measures how fast a transform moves, from how far it went in the last frame.
/// </summary>
public class VelocityTracker {

	private readonly Transform target;
	private Vector3 lastPosition;
	private Vector3 lastVelocity;
	private int frame = -1;

	public VelocityTracker(Transform target) {
		this.target = target;
		lastPosition = target.position;
	}

	public Vector3 velocity {
		get {
			if (frame != Time.frameCount && Time.deltaTime > 0) {
				frame = Time.frameCount;
				lastVelocity = (target.position - lastPosition) / Time.deltaTime;
				lastPosition = target.position;
			}
			return lastVelocity;
		}
	}
}
