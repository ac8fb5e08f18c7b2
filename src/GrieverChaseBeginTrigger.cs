/*
 * An obstacle trigger that raises a GrieverChaseBeginEvent on any entering collider that has a
 * LocalEventSystem. The event carries the chase data that this obstacle resolves from its
 * registered dependency.
 */
using UnityEngine;

/// <summary>
/// Signals the local event system (if any) to begin the griever chase sequence.
/// </summary>
public class GrieverChaseBeginTrigger : ObstacleBehaviour {
	#region Game Inspector Variables

	[SerializeField] private float defaultAttackInterval = 5f;
	[SerializeField] private int defaultStrikesPerAttack = 3;
	[SerializeField] private float defaultStrikeInterval = 0.5f;
	[SerializeField] private float defaultAttackIndicatorTime = 0.2f;

	#endregion
	#region Internal Types

	// Nothing

	#endregion
	#region Internal constants

	// Nothing

	#endregion
	#region Internal Variables

	// Nothing

	#endregion


	protected override void RegisterDataDependencies() {
		// The four inspector defaults are passed by position in this order: attack interval,
		// strikes per attack, strike interval, attack indicator time.
		this.RegisterDependency<IGrieverChaseData>(new object[] { defaultAttackInterval, defaultStrikesPerAttack, defaultStrikeInterval, defaultAttackIndicatorTime });
	}

	protected override void OnReset() {
		// Nothing
	}


	#region Event Handleers

	private void OnTriggerEnter(Collider collider) {
		// Colliders without a LocalEventSystem are ignored.
		LocalEventSystem localEvents = collider.GetComponent<LocalEventSystem>();
		if(localEvents != null) {
			IGrieverChaseData data = GetDependencyData<IGrieverChaseData>();
			localEvents.events.Invoke(new GrieverChaseBeginEvent(data));
		}
	}

	#endregion
}
