/*
 * Builds one UI block per griever-chase life beyond the last when the runner spawns. Every frame
 * during a chase, it keeps each block active only while its index is below the remaining count.
 * For example, 3 total lives give 2 blocks, and with 2 lives left only block 0 stays active. A
 * GrieverLifeLost event from the view flashes every inactive block.
 */
using UnityEngine;
using System;
using MazeMovement;

public class GrieverChaseHealthBar : MonoBehaviour {
	#region Game Inspector Variables

	[SerializeField] private GameObject healthBlockPrefab = null;
	[SerializeField] private UIGrid iconGrid = null;

	#endregion
	#region Internal Types

	// Nothing

	#endregion
	#region Internal Constant

	// Nothing

	#endregion
	#region Internal Variables

	private GrieverChaseHealthBarBlock[] blocks;
	private MazeView runnerView;

	#endregion


	#region Properties

	private int TotalLives {
		get {
			return runnerView == null? 0 : runnerView.GrieverChaseTotalLives.Value - 1;
		}
	}
	private int CurrentLives {
		get {
			return runnerView == null? 0 : runnerView.GrieverChaseLives.Value - 1;
		}
	}

	#endregion

	#region Entry Points

	protected void Awake() {
		GlobalEvents.Subscribe<RunnerSpawnedEvent>(OnPlayerSpawn);
	}

	#endregion

	#region Event Handlers

	private void OnPlayerSpawn(RunnerSpawnedEvent evt) {
		runnerView = evt.runner.GetComponent<MazeView>();
		runnerView.GrieverLifeLost += FlashInactiveBlocks;

		SpawnBlocks();
	}

	#endregion

	private void SpawnBlocks() {
		// On respawn, DestroyImmediate removes the old blocks before the new ones join the grid
		// and it repositions.
		if(blocks != null) {
			foreach(var block in blocks) {
				DestroyImmediate(block.gameObject);
			}
		}

		blocks = new GrieverChaseHealthBarBlock[TotalLives];
		for(int i = 0;i < blocks.Length;i++) {
			var blockObj = Instantiate(healthBlockPrefab) as GameObject;
			blockObj.transform.parent = iconGrid.transform;
			blockObj.transform.Reset();
			blockObj.name = "block_" + i.ToString("00");

			blocks[i] = blockObj.GetComponent<GrieverChaseHealthBarBlock>();
		}

		iconGrid.sorted = true;
		iconGrid.Reposition();
	}

	#region Update Methods

	private void Update() {
		// Outside a chase, blocks keep whatever state they last had.
		if(blocks == null || !runnerView.GrieverChaseActive) {
			return;
		}

		for(int i = 0;i < blocks.Length;i++) {
			blocks[i].IsActive = i < CurrentLives;
		}
	}

	private void FlashInactiveBlocks() {
		for(int i = 0;i < blocks.Length;i++) {
			if(!blocks[i].IsActive) {
				blocks[i].Flash();
			}
		}
	}

	#endregion
	protected void OnDestroy() {
		GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(OnPlayerSpawn);
		if(runnerView != null) {
			runnerView.GrieverLifeLost -= FlashInactiveBlocks;
		}
	}
}
