/*
 * A switch trigger: any entering collider plays a sound and raises SwitchTriggeredEvent with the
 * inspector TriggerState and a time from ITriggerTimeData, then, where set, plays its animation,
 * swaps the renderer material and hides one object. TriggeredObstacleBehaviour reacts to the
 * event.
 */
using UnityEngine;
using MazeRunner;

public class SwitchBehaviour : ObstacleBehaviour {
	
	[SerializeField]
	private TriggerState state;
	
	[SerializeField]
	private Renderer switchRenderer;
	[SerializeField]
	private Material switchMaterial;
	
	[SerializeField]
	private GameObject disableOnTrigger;
	
	[SerializeField]
	private AudioAsset switchSound;
	
	[SerializeField]
	private float triggerTimeDistance = 3f;

	protected override void RegisterDataDependencies() {
		RegisterDependency<ITriggerTimeData>(triggerTimeDistance);
	}

	protected override void OnReset() {}

	private void OnTriggerEnter(Collider c) {
		AudioPlayer.Blast(switchSound);

		// This throws if SetData has not run yet.
		float triggerTime = GetDependencyData<ITriggerTimeData>().triggerTime;

		GlobalEvents.Invoke(new SwitchTriggeredEvent(state, triggerTime));
		
		if (animation != null) {
			animation.Play();
		}
		
		if (switchRenderer != null && switchMaterial != null) {
			switchRenderer.material = switchMaterial;
		}
		
		if (disableOnTrigger != null) {
			disableOnTrigger.SetActive(false);
		}
	}
}
