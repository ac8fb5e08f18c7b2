using UnityEngine;

public class SpeedBasedAnimation : MonoBehaviour {
	
	public string animation;
	public float speed = 1f;
	Animation anim;
	VelocityTracker tracker;
	
	// Use this for initialization
	void Awake () {
		anim = GetComponentInChildren<Animation>();
		tracker = new VelocityTracker(transform);
	}
	
	// Update is called once per frame
	void Update () {
		// Clip speed is velocity magnitude times speed, so the clip stops while the object stands
		// still.
		anim[animation].speed = tracker.velocity.magnitude * speed;
	}
}
