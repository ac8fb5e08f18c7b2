using UnityEngine;

/// <summary>
/// Hands the trigger hits of the object it is on to a runner pickup, such as a magnet's box.
/// </summary>
public class ForwardCollision : MonoBehaviour
{
	public RunnerPickupImplementation magnet;

	void OnTriggerEnter(Collider other)
	{
		magnet.OnTriggerEnter(other);
	}
}
