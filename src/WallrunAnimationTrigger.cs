using UnityEngine;

public class WallrunAnimationStart {}
public class WallrunAnimationEnd {}

/// <summary>
/// Sends start and end events to the LocalEventSystem of the collider entering or leaving.
/// Colliders without one are ignored.
/// </summary>
public class WallrunAnimationTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider c) 
	{
		LocalEventSystem bob = c.GetComponent<LocalEventSystem>();
		if (bob != null) 
		{
			bob.events.Invoke(new WallrunAnimationStart());
		}
	}

	void OnTriggerExit(Collider c) 
	{
		LocalEventSystem bob = c.GetComponent<LocalEventSystem>();
		if (bob != null)
		{
			enabled = false;
			bob.events.Invoke(new WallrunAnimationEnd());
		}
	}
}
