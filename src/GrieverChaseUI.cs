/*
 * Shows its children only while the runner's griever chase is active. During a chase, it fades the
 * panel toward alpha 0 at or below GameCore.GRIEVERCHASE_DEFAULT_LIVES and toward 1 above it. It
 * destroys its own object when the chase has at most one life.
 */
using UnityEngine;
using System;
using MazeMovement;
using MazeRunner;

public class GrieverChaseUI : MonoBehaviour {
	#region Game Inspector Variables

	[SerializeField] private float alphaFadeDelta = 0.5f;

	#endregion
	#region Internal Variables
	
	private MazeView runnerView;
	private UIPanel panel;

	#endregion


	private UIPanel Panel {
		get {
			return panel ?? (panel = GetComponent<UIPanel>());
		}
	}

	#region Entry Points
	
	protected void Awake() {
		GlobalEvents.Subscribe<RunnerSpawnedEvent>(OnPlayerSpawn);
	}

	#endregion

	#region Event Handlers
	
	private void OnPlayerSpawn(RunnerSpawnedEvent evt) {
		runnerView = evt.runner.GetComponent<MazeView>();

		if(runnerView.GrieverChaseTotalLives <= 1) {
			Destroy(gameObject);
		}
	}

	#endregion

	#region Update Methods

	protected void Update() {
		if(runnerView == null) {
			return;
		}

		foreach(Transform child in transform) {
			child.gameObject.SetActive(runnerView.GrieverChaseActive);
		}

		if(runnerView.GrieverChaseActive) {
			float targetAlpha = runnerView.GrieverChaseLives <= GameCore.GRIEVERCHASE_DEFAULT_LIVES? 0 : 1;
			// alphaFadeDelta is the time for a full fade: 0.5 moves alpha by 2 per second.
			// Unscaled time keeps the fade running when timeScale is 0.
			Panel.alpha = Mathf.MoveTowards(Panel.alpha, targetAlpha, 1 / alphaFadeDelta * Time.unscaledDeltaTime);
		}
	}

	#endregion

	protected void OnDestroy() {
		GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(OnPlayerSpawn);
	}
}
