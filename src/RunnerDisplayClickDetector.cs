/*
 * Lets the player pick a runner by pointing at it in the 3D character display. When RunnerDisplay
 * reports the spawned models, it places a trigger copy at each one and maps trigger to character.
 * It is enabled only while its screen is active. In each enabled frame it casts a ray from the
 * camera through the cursor and selects the character of any registered trigger hit. The choice
 * goes to both RunnerDisplay and the runner selection screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunnerDisplayClickDetector : MonoBehaviour {
	
	[SerializeField] private GUIInterfaceScreen activeScreen;
	[SerializeField] private RunnerDisplay runnerDisplay;
	[SerializeField] private Camera referenceCamera;
	[SerializeField] private GameObject triggerPrefab;
	[SerializeField] private LayerMask triggerLayer;

	[SerializeField] private float castDistance = 100;
	
	private IS_RunnerSelection runnerSelection;
	
	private Dictionary<GameObject, MazeRunnerCharacterAsset> triggersDict;
	
	protected void Awake () {
		triggersDict = new Dictionary<GameObject, MazeRunnerCharacterAsset> ();
		runnerSelection = Hierarchy.GetComponentWithTag<IS_RunnerSelection> ("RunnerSelection");
		runnerDisplay.onCharactersSpawned += OnCharactersSpawned;
		activeScreen.onScreenActivated += OnScreenActivated;
		activeScreen.onScreenDeactivated += OnScreenDeactivated;
		
		enabled = false; // disabled by default.
	}

	protected void OnDestroy () {
		runnerDisplay.onCharactersSpawned -= OnCharactersSpawned;
		activeScreen.onScreenActivated -= OnScreenActivated;
		activeScreen.onScreenDeactivated -= OnScreenDeactivated;
	}

	private void OnScreenActivated (InterfaceScreen screen) {
		enabled = true;
	}
	
	private void OnScreenDeactivated (InterfaceScreen screen) {
		enabled = false;
	}
	
	private void OnCharactersSpawned (Dictionary<MazeRunnerCharacterAsset, GameObject> characters) { 
		foreach (var character in characters) {
			var model = character.Value;
			GameObject newTrigger = (GameObject)GameObject.Instantiate (triggerPrefab, model.transform.position, model.transform.rotation);
			triggersDict.Add (newTrigger, character.Key);
		}
		
		// Unsubscribes after the first spawn, so triggers are built once.
		runnerDisplay.onCharactersSpawned -= OnCharactersSpawned;
	}

	protected void Update () {
		Ray ray = referenceCamera.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, castDistance));
		Debug.DrawRay (ray.origin, ray.direction * 100f, Color.red);
		RaycastHit hit;
		// Only hits on triggerLayer within castDistance count; other colliders are ignored.
		if (Physics.Raycast (ray, out hit, castDistance, triggerLayer)) {
			GameObject triggerBox = hit.collider.gameObject;
			// Hits on colliders that are not spawned triggers are skipped.
			if (triggersDict.ContainsKey (triggerBox)) {
				SetCharacter (triggersDict [triggerBox]);
			}
		}
	}
	
	private void SetCharacter (MazeRunnerCharacterAsset character) {
		runnerDisplay.SetCurrentCharacter (character);
		runnerSelection.SetCurrentCharacter (character);
	}
}
