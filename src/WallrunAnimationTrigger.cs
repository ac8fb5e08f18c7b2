/*
 * Trigger volume that sends the empty WallrunAnimationStart or WallrunAnimationEnd marker when a
 * collider carrying a LocalEventSystem enters or leaves it, and disables this component on such an
 * exit.
 */
using UnityEngine;

public class WallrunAnimationStart {}
public class WallrunAnimationEnd {}

public class WallrunAnimationTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider c) 
	{
		LocalEventSystem eventSystem = c.GetComponent<LocalEventSystem>();
		if (eventSystem != null) 
		{
			eventSystem.events.Invoke(new WallrunAnimationStart());
		}
	}

	void OnTriggerExit(Collider c) 
	{
		LocalEventSystem eventSystem = c.GetComponent<LocalEventSystem>();
		if (eventSystem != null)
		{
			enabled = false;
			eventSystem.events.Invoke(new WallrunAnimationEnd());
		}
	}
}
