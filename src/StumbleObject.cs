/*
 * Makes the runner stumble the first time a collider on the Player layer enters this trigger. The
 * runner's state comes from the CharacterSpawner on enable and is replaced on each
 * RunnerSpawnedEvent while enabled. After a hit, it removes its collider and disables itself.
 */
using UnityEngine;
using MazeMovement;

public class StumbleObject:MonoBehaviour {
	private Collider col;
	private CharacterStateProvider characterState;
	private CharacterSpawner spawner;
	private bool used;

	private void OnEnable() {
		col = collider;
		col.isTrigger = true;
		spawner = GameObject.FindGameObjectWithTag("CharacterSpawner").GetComponent<CharacterSpawner>();
		if(spawner.currentPlayer != null) {
			characterState = spawner.currentPlayer.GetComponent<CharacterStateProvider>();
		}

		GlobalEvents.Subscribe<RunnerSpawnedEvent>(onRunnerSpawned);
	}

	private void OnDisable() {
		GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(onRunnerSpawned);
	}
	
	private void OnTriggerEnter(Collider c) {
		// Unity still sends trigger messages to disabled components, so this check makes the
		// trigger fire only once.
		if(enabled) {
			if(c.gameObject.layer == LayerMask.NameToLayer("Player")) {
				Destroy(col);
				characterState.SignalBatStumble();
				enabled = false;
			}
		}
	}

	private void onRunnerSpawned(RunnerSpawnedEvent evt) {
		characterState = evt.runner.GetComponent<CharacterStateProvider>();
	}
}
