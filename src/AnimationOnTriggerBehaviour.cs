/*
 * Plays the parent object's Animation when a Runner-tagged collider enters this trigger, and puts
 * it back on reset.
 */
using UnityEngine;

public class AnimationOnTriggerBehaviour : ObstacleBehaviour {

	protected override void RegisterDataDependencies() {}
	
	private void OnTriggerEnter(Collider c) {
		if (c.tag == "Runner") {
			gameObject.transform.parent.GetComponent<Animation>().Play();
		}
	}
	
	protected override void OnReset() {
		Animation animation = gameObject.transform.parent.GetComponent<Animation>();
		// Rewind then Sample applies the first frame to the object before Stop, so the pose is
		// visibly reset.
		animation.Rewind();
		animation.Sample();
		animation.Stop();
	}

}
