/*
 * Same timing as the short camera shake: once ITimedBehaviourData reports a time distance below
 * startTime, which Start loads from ITimedCameraShakeData after SetData, a single CameraShakeEvent
 * is raised with this class's own fixed arguments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MazeRunner;

public class CameraShakeLongBehaviour : ObstacleBehaviour {

	protected float playerTimeDistance;
	
	/// <summary>
	/// The start time in relation to the player's position.
	/// </summary>
	[SerializeField]
	protected float startTime = 3f;
	
	protected override void RegisterDataDependencies() {
		RegisterDependency<ITimedCameraShakeData>(startTime);
		RegisterDependency<ITimedBehaviourData>();
	}

	protected virtual IEnumerator Start() {
		while (isInitialized == false) {
			yield return null;
		}

		startTime = GetDependencyData<ITimedCameraShakeData>().cameraShakeStartTime;
	}
	void Update () {
		if (isInitialized == false) {
			return;
		}

		if (GetDependencyData<ITimedBehaviourData>().timeDistanceAvailable) {
			playerTimeDistance = GetDependencyData<ITimedBehaviourData>().playerTimeDistance;
			if (playerTimeDistance < startTime) {
				OnPlayerInRange();
			}
		}
	}

	protected override void OnReset() {
	}
	
	private void OnPlayerInRange() {
		
		// Turning the component off ends the Update polling, so one approach produces one shake;
		// the empty OnReset leaves it off.
		enabled = false;

		GlobalEvents.Invoke(new CameraShakeEvent(2f, .03f));
	}
}
