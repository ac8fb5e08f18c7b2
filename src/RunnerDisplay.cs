/*
 * Shows every runner character in its own spot and moves a camera rig between them. Start waits
 * for the catalogues to finish loading, then gathers the character assets. It spawns each prefab
 * at the playerSpots entry with the same index and removes spots that are not used. ShowCharacter
 * glides the camera to the chosen spot and raises the start and finish events around the move.
 * Only the characters involved in a move keep their Idle animation running. The rename screen
 * moves the camera between the body view and the head view of the current spot.
 */
using Goods;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunnerDisplay : MonoBehaviour
{
	private Catalogues catalogues;
	
	[SerializeField] private Transform cameraRootTransform;
	[SerializeField] private Transform playerSpot;
	
	[SerializeField] private float moveTime = 1f;

	[SerializeField] private CharacterAndCameraSpot[] playerSpots;

	private Dictionary<MazeRunnerCharacterAsset, GameObject> allCharacterGameObjects = new Dictionary<MazeRunnerCharacterAsset, GameObject>();
	private Dictionary<MazeRunnerCharacterAsset, float> allCharacterAnimationSpeeds = new Dictionary<MazeRunnerCharacterAsset, float>();
	/// <summary>
	/// Index order here matches playerSpots, so a character's list index picks its spot throughout.
	/// </summary>
	private List<MazeRunnerCharacterAsset> allCharacters;

	IS_RunnerSelection _runnerSelection;
	IS_RunnerSelection runnerSelection { get { return _runnerSelection ?? (_runnerSelection = Hierarchy.GetComponentWithTag<IS_RunnerSelection> ("RunnerSelection")); } }

	public event Action onAnimationStart = () => {};
	public event Action onAnimationFinish = () => {};
	public event Action<Dictionary<MazeRunnerCharacterAsset, GameObject>> onCharactersSpawned = (a) => {};

	public bool Animating {get; private set;}
	public MazeRunnerCharacterAsset CurrentCharacter {get; protected set;}

	IEnumerator Start () {
		catalogues = Hierarchy.GetComponentWithTag<Catalogues>("Catalogues");
		// Waits frame by frame so CharacterAssetAPI is queried only after the catalogues are
		// ready.
		while (!catalogues.Finished) {
			yield return null;
		}
		List<MazeRunnerCharacterAsset> allCharacterAssets = new List<MazeRunnerCharacterAsset> ();
		foreach (var ca in CharacterAssetAPI.GetCharacters ()) {
			allCharacterAssets.Add((MazeRunnerCharacterAsset)ca);
		}

		Initialize(allCharacterAssets);
	}

	public void SetCurrentCharacter (MazeRunnerCharacterAsset currentCharacter) {
		CurrentCharacter = currentCharacter;
		ResetRootPosition ();
	}

	void OnEnable () {
		runnerSelection.OnRenameScreen += OnRunnerRename;
		ResetRootPosition ();
	}
	
	void OnDisable () {
		runnerSelection.OnRenameScreen -= OnRunnerRename;
	}

	void OnRunnerRename (bool showingRename) {
		// With no current character, index 0 is used, which is the first spot.
		int characterIndex = CurrentCharacter != null ? allCharacters.IndexOf (CurrentCharacter) : 0;
		CharacterAndCameraSpot selectedSpot = playerSpots [characterIndex];
		Transform camPos = showingRename ? selectedSpot.CameraPositionHead :  selectedSpot.CameraPosition;
		// Started and stopped by name, so a new request cancels a camera move that is still
		// running before it starts its own.
		StopCoroutine ("ChangeCameraPos");
		StartCoroutine ("ChangeCameraPos", camPos);
	}

	IEnumerator ChangeCameraPos (Transform cameraPos) {
		var startPos = cameraRootTransform.position;
		var startFwd = cameraRootTransform.forward;
		// A fixed 0.1 s blend, much shorter than the moveTime used by ShowCharacter.
		var t = new Timer (0.1f);
		while (t) {
			var frac = t.progress;
			
			cameraRootTransform.position = Vector3.Slerp (startPos, cameraPos.position, frac);
			cameraRootTransform.forward = Vector3.Slerp(startFwd, cameraPos.forward, frac);
			
			yield return null;
		}
		cameraRootTransform.position = cameraPos.position;
		cameraRootTransform.forward = cameraPos.forward;
	}

	void Initialize (List<MazeRunnerCharacterAsset> characters) {
		this.allCharacters = characters;
		ResetRootPosition ();
		SpawnAllCharacters ();
	}

	public void ResetRootPosition () {
		// Does nothing until Initialize has set the list, so the calls from OnEnable and
		// SetCurrentCharacter before loading are harmless.
		if (allCharacters == null) return;

		int characterIndex = CurrentCharacter != null ? allCharacters.IndexOf (CurrentCharacter) : 0;
		CharacterAndCameraSpot selectedSpot = playerSpots [characterIndex];
		cameraRootTransform.position = selectedSpot.CameraPosition.position;
		cameraRootTransform.forward = selectedSpot.CameraPosition.forward;
	}

	void SpawnAllCharacters () {
		foreach (var character in allCharacters) {
			int characterIndex = allCharacters.IndexOf (character);
			CharacterAndCameraSpot spot = playerSpots [characterIndex];
			GameObject model = (GameObject)Instantiate (character.Prefab, spot.transform.position, spot.transform.rotation);
			model.transform.parent = spot.transform;
			allCharacterGameObjects.Add (character, model);
			// Records each model's normal Idle speed so PlayCharacterAnimation can restore it
			// after a pause sets it to 0.
			AnimationState animationState = model.GetComponentInChildren<Animation> () ["Idle"];
			allCharacterAnimationSpeeds.Add (character, animationState.normalizedSpeed);
		}
		
		// Walks down from the last spot and destroys those with no character; with 5 spots and 3
		// characters, spots 4 and 3 go.
		for (int i = playerSpots.Length - 1; i >= allCharacters.Count; i --) {
			Destroy(playerSpots[i].gameObject);
		}

		onCharactersSpawned (allCharacterGameObjects);
	}

	public Coroutine ShowCharacter (MazeRunnerCharacterAsset selected, float duration = -1) {
		StopCoroutine ("DoShowCharacter");
		// The coroutine is started by name, which takes a single argument, so the character and
		// duration are packed into one struct.
		return StartCoroutine("DoShowCharacter", new MyStruct(selected, duration));
	}
	
	struct MyStruct {
		public MazeRunnerCharacterAsset character;
		public float duration;

		public MyStruct(MazeRunnerCharacterAsset character, float duration = -1) {
			this.character = character;
			this.duration = duration;
		}
	}

	IEnumerator DoShowCharacter (MyStruct input) {
		var character = input.character;
		var duration = input.duration;

		Animating = true;
		onAnimationStart();

		int characterIndexDelta = CurrentCharacter != null ? allCharacters.IndexOf (character) - allCharacters.IndexOf (CurrentCharacter) : 1;
		if (characterIndexDelta < -1) {
			characterIndexDelta = 1;
		} else if (characterIndexDelta > 1) {
			characterIndexDelta = -1;
		}

		// Freezes everyone, then resumes only the outgoing and incoming characters for the length
		// of the move.
		foreach (var ch in allCharacters) {
			PauseCharacterAnimation(ch);
		}

		var oldCharacter = CurrentCharacter;
		if (CurrentCharacter != null) PlayCharacterAnimation (CurrentCharacter);
		PlayCharacterAnimation (character);
		
		CurrentCharacter = character;

		int characterIndex = allCharacters.IndexOf (character);
		CharacterAndCameraSpot selectedSpot = playerSpots [characterIndex];


		var startPos = cameraRootTransform.position;
		var dstPos = selectedSpot.CameraPosition.position;
		
		var startFwd = cameraRootTransform.forward;
		var dstFwd = selectedSpot.CameraPosition.forward;

		// -1 is the default for "use moveTime".
		if (duration == -1) {
			duration = moveTime;
		}
		var t = new Timer (duration);
		while (t) {
			// Eased progress makes the camera slow down as it nears the spot.
			var frac = EasingFunction.easeOut.Ease (t.progress);
			
			cameraRootTransform.position = Vector3.Slerp (startPos, dstPos, frac);
			cameraRootTransform.forward = Vector3.Slerp(startFwd, dstFwd, frac);

			yield return null;
		}
		cameraRootTransform.position = dstPos;
		cameraRootTransform.forward = dstFwd;

		// After arrival the outgoing character is frozen again, leaving only the selected one
		// animating.
		if (oldCharacter != null && oldCharacter != CurrentCharacter) {
			PauseCharacterAnimation(oldCharacter);
		}

		Animating = false;
		onAnimationFinish();
	}

	void OnDrawGizmosSelected () {
		Gizmos.color = Color.blue;
		foreach (var spot in playerSpots) {
			Gizmos.DrawSphere(spot.transform.position, 1);
		}
		Gizmos.color = Color.white;
	}

	private void PlayCharacterAnimation (MazeRunnerCharacterAsset asset) {
		Animation animation = allCharacterGameObjects[asset].GetComponentInChildren<Animation>();
		AnimationState animationState = animation ["Idle"];
		// Restores the speed saved at spawn time rather than a fixed 1.
		animationState.normalizedSpeed = allCharacterAnimationSpeeds[asset];
	}
	
	private void PauseCharacterAnimation (MazeRunnerCharacterAsset asset) {
		Animation animation = allCharacterGameObjects[asset].GetComponentInChildren<Animation>();
		AnimationState animationState = animation ["Idle"];
		animationState.normalizedSpeed = 0;
	}
}
