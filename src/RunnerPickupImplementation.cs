using System.Collections;
using UnityEngine;

/// <summary>
/// What a pickup does to the runner for a while: each pickup of its type cancels the run in
/// progress and starts Implement anew.
/// </summary>
public abstract class RunnerPickupImplementation : MonoBehaviour
{
	[SerializeField]
	private Pickup.Type pickupType;

	protected Timer timer;

	protected void Awake()
	{
		GlobalEvents.Subscribe<RunnerPickupEvent>(OnPickup);
	}

	protected virtual void OnDestroy()
	{
		GlobalEvents.Unsubscribe<RunnerPickupEvent>(OnPickup);
	}

	private void OnPickup(RunnerPickupEvent evt)
	{
		if (evt.PickupType == pickupType)
		{
			OnCancel();
			StartCoroutine(Implement());
		}
	}

	protected abstract IEnumerator Implement();

	protected virtual void OnCancel()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
	}
}
