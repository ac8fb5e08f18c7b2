/*
 * Base for effects that start when the player is close in time to this obstacle. Start waits for
 * SetData, loads startTime and the no-sprint choice unless forceEditorStartTime keeps inspector
 * values, waits for a time distance, polls until it is at most startTime, then calls
 * OnPlayerInRange with the share already covered. OnReset restarts that wait.
 */
using System.Collections;
using MazeRunner;
using UnityEngine;

public abstract class PlayerTimedBehaviour : ObstacleBehaviour {
	[SerializeField]
	protected bool useNoSprintTime = false;

	protected float playerTimeDistance;
	protected bool wasTriggered = false;

	/// <summary>
	/// The start time in relation to the player's position.
	/// </summary>
	[SerializeField]
	private bool forceEditorStartTime = false;
	[SerializeField]
	protected float startTime = 3f;

	protected override void RegisterDataDependencies() {
		RegisterDependency<ITimedAnimationData>(startTime);
		RegisterDependency<ITimedBehaviourData>();
		RegisterDependency<INoSprintTimeData>(useNoSprintTime);
	}

	protected virtual IEnumerator Start() {
		while (isInitialized == false) {
			yield return null;
		}

		ITimedBehaviourData timeData = GetDependencyData<ITimedBehaviourData>();

		if (!forceEditorStartTime) {
			startTime = GetDependencyData<ITimedAnimationData>().animationStartTime;
			useNoSprintTime = GetDependencyData<INoSprintTimeData>().useNoSprintTiming;
		}

		while (timeData.timeDistanceAvailable != true) {
			yield return null;
		}

		if (!useNoSprintTime) {
			playerTimeDistance = timeData.playerTimeDistance;
		}
		else {
			playerTimeDistance = timeData.playerTimeDistanceWithoutSprint;
		}

		while (playerTimeDistance > startTime) {
			yield return null;
			if (!useNoSprintTime) {
				playerTimeDistance = timeData.playerTimeDistance;
			}
			else {
				playerTimeDistance = timeData.playerTimeDistanceWithoutSprint;
			}
		}

		wasTriggered = true;

		// Example: startTime 3 and a distance of 0.6 give 1 - 0.2 = 0.8; a zero startTime gives 1
		// without dividing.
		OnPlayerInRange(1 - (Mathf.Approximately(startTime, 0) ? 0 : Mathf.Clamp01(playerTimeDistance / startTime)));
	}

	protected abstract void OnPlayerInRange ( float percentageOfDistanceCovered);

	protected float CalculateRealPercentage ( float startPercentage, float duration) {
		float outOfRangeDistance = startTime - duration;
		// Turns the share back into a time distance and places it between startTime and startTime
		// minus duration; startTime 3, duration 2, share 0.5 gives 1.5, so 0.75.
		float startTimeForAnimation = (1f - startPercentage) * startTime;
		return Mathf.Clamp01(Mathf.InverseLerp(startTime, outOfRangeDistance, startTimeForAnimation));
	}

	protected override void OnReset() {
		wasTriggered = false;
		StartCoroutine(Start());
	}
}
