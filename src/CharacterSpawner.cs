/*
 * Spawns the player by instantiating the "Runner" resource and the current user's saved character
 * prefab. The model is parented under the runner at the origin. The runner's configuration then
 * gets the start segment and the model's Animation, and a global event announces the spawn.
 */
using UnityEngine;

public class CharacterSpawner : MonoBehaviour {
	public GameObject currentPlayer { get; private set; }

	public virtual Coroutine Initialize(Segment startSegment) {
		GameObject runner = Resources.Load<GameObject>("Runner");
		GameObject character = SaveState.LoadPlayerData(SaveState.GetCurrentUserID()).CurrentCharacter.Prefab;
	
		currentPlayer = (GameObject) Instantiate(runner);
		GameObject characterModel = (GameObject)Instantiate(character);
	
		currentPlayer.transform.localPosition = Vector3.zero;
		currentPlayer.transform.localRotation = Quaternion.identity;
		characterModel.transform.localPosition = Vector3.zero;
		characterModel.transform.localRotation = Quaternion.identity;
		characterModel.transform.parent = currentPlayer.transform;
		
		currentPlayer.GetComponent<MazeMovement.RunnerConfiguration>().Configure(startSegment, characterModel.GetComponentInChildren<Animation>());
		GlobalEvents.Invoke(new RunnerSpawnedEvent(currentPlayer));
		
		// Spawning completes within this call, so the returned Coroutine is always null.
		return null;
	}	
}
