/*
 * Raises a GrieverChaseEndEvent on the LocalEventSystem of any collider that enters. It registers
 * no data and has nothing to reset.
 */
using UnityEngine;

public class GrieverChaseEndTrigger : ObstacleBehaviour {
	protected override void RegisterDataDependencies() {
		// Nothing
	}

	protected override void OnReset() {
		// Nothing
	}


	#region Event Handleers

	private void OnTriggerEnter(Collider collider) {
		LocalEventSystem localEvents = collider.GetComponent<LocalEventSystem>();
		if(localEvents != null) {
			localEvents.events.Invoke(new GrieverChaseEndEvent());
		}
	}

	#endregion
}
