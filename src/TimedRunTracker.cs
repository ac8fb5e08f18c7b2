/*
 * Runs the countdown for timed runs and tracks how far the player has travelled. On
 * RunnerBeginEvent it waits a frame, builds a Timer from the level's duration at adjusted speeds
 * plus bonus time, and starts TimeRun only for timed levels. RunnerEndEvent stops it. TimeRun
 * freezes the clock while no player exists by setting the timer back by the time spent waiting,
 * and when time runs out with a player present it raises a timeout death. Clock pickups lengthen
 * the duration, respawns correct for lost distance, and progress events overwrite the distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MazeRunner;
using UnityEngine;

public class TimedRunTracker : MonoBehaviour
{
	Timer timer;
	public float currentTime { get { return timer.time; } }
	public float remaining { get { return timer.remaining; } }
	public float progress { get { return timer.progress; } }
	public float duration { get { return timer.duration; } }
	public bool timerValid { get; private set; }
	public bool timerPaused { get; private set; }
	bool isTimed;

	MazeUpdater mazeUpdater;
	float playerDistance;

	public float playerProgress {
		get {
			// Example: 50 units travelled in a level whose length minus the correction is 200
			// gives 0.25.
			return (float)((SecureFloat)playerDistance / ((SecureFloat)LevelSelection.currentLevelData.level.GetLength() - GameCore.LEVEL_LENGTH_CORRECTION));
		}
	}


	void Start ()
	{
		// Stays paused until TimeRun first sees a player.
		timerPaused = true;
		mazeUpdater = Hierarchy.GetComponentWithTag<MazeUpdater>("MazeCreator");
		GlobalEvents.Subscribe<RunnerPickupEvent> (OnPickup);
		GlobalEvents.Subscribe<RunnerBeginEvent>(OnRunnerStart);
		GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd);
		GlobalEvents.Subscribe<RunnerSpawnedEvent>(OnRunnerSpawned);
		GlobalEvents.Subscribe<RunnerProgressUpdateEvent>(OnProgressUpdated);
	}

	public void SetTimerBack(float seconds)
	{
		// The timer is replaced rather than edited: the duration stays and elapsed time drops by
		// seconds, floored at zero. Example: duration 60, elapsed 10 and seconds 15 give elapsed
		// 0.
		timer = new Timer(timer.duration, Mathf.Max (0, timer.time - seconds));
	}

	void OnPickup (RunnerPickupEvent evt)
	{
		if (evt.PickupType == Pickup.Type.Clock) {
			// A clock pickup adds one second plus the TimeBoost upgrade value to the duration and
			// keeps the elapsed time.
			timer = new Timer (timer.duration + 1f + WalletHelper.GetUpgradeValue(WalletHelper.UpgradeTypes.TimeBoost), timer.time);
		}
	}

	void Update()
	{
		// Integrates distance from maze speed each frame, and spawn and progress events later
		// overwrite it.
		playerDistance += mazeUpdater.currentPlayerSpeed * Time.deltaTime;
	}

	IEnumerator TimeRun()
	{		
		CharacterSpawner spawner = Hierarchy.GetComponentWithTag<CharacterSpawner>("CharacterSpawner");

		timerValid = true;
		while (timer)
		{
			timerPaused = false;

			while (timer && spawner.currentPlayer != null)
			{
				yield return null;
			}

			timerPaused = true;

			// Time without a player is measured from here and handed back through SetTimerBack on
			// respawn, so the clock does not run while no runner exists.
			float pauseTime = Time.time;

			while (spawner.currentPlayer == null) {
				yield return null;
			}

			SetTimerBack(Time.time - pauseTime);
		}
		
		yield return null;

		timerValid = false;

		// A timeout death is reported only when a runner exists, and names the hazard identifier
		// of its current segment.
		if (spawner.currentPlayer != null)
		{
			GlobalEvents.Invoke(new RunnerDiedEvent(RunnerDiedEvent.Reason.TIMEOUT, spawner.currentPlayer.GetComponent<MazeMovement.MazeView>().currentSegment.runtimeHazardIdentifier));
		}
	}

	void OnDestroy()
	{
		// Mirrors the subscriptions made in Start.
		GlobalEvents.Unsubscribe<RunnerPickupEvent> (OnPickup);
		GlobalEvents.Unsubscribe<RunnerBeginEvent>(OnRunnerStart);
		GlobalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
		GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(OnRunnerSpawned);
		GlobalEvents.Unsubscribe<RunnerProgressUpdateEvent>(OnProgressUpdated);
		timerValid = false;
	}

	void OnRunnerEnd(RunnerEndEvent evt)
	{
		// Only a by-name stop matches StartCoroutine("TimeRun"). A won run's clock stops too, or
		// its time runs out after the win.
		StopCoroutine("TimeRun");
	}

	void OnRunnerStart(RunnerBeginEvent evt)
	{
		StartCoroutine(DelayedRunnerStart());
	}

	IEnumerator DelayedRunnerStart() {
		yield return null;

		float frac = LevelSelection.currentLevel.timedRunFraction;
		// Example: a timedRunFraction of 0.2 computes the duration at 1.2 times runner speed and
		// 0.8 times tube speed, before adding the GladeDoors perk and the maze's time aid.
		float speedMultiplier = 1 + frac;
		float speedDivider = 1 - frac;
		timer = new Timer(LevelSelection.currentLevel.GetDuration((float)(GameCore.RUNNER_SPEED * (SecureFloat)speedMultiplier), GameCore.TUBE_SPEED * speedDivider) + WalletHelper.GetPerkValue(WalletHelper.UpgradeTypes.GladeDoors) + mazeUpdater.playerTimeAid);
		isTimed = LevelSelection.IsTimed;
		// Distance restarts from the product of the current path time and path length.
		playerDistance = mazeUpdater.currentPlayerTime * mazeUpdater.currentPlayerPath.length;
		if (isTimed) {
			StartCoroutine("TimeRun");
		}
	}

	void OnRunnerSpawned(RunnerSpawnedEvent evt)
	{
		
		MazeMovement.MazeView view = evt.runner.GetComponent<MazeMovement.MazeView>();
		
		// The respawned runner's distance is its segment's entry distance plus its progress along
		// the current path.
		float playerDistanceInSegment = view.currentSegment.entryDistance + view.currentPathTime * view.currentPath.length;
		
		float diffDistance = playerDistance - playerDistanceInSegment;

		// The distance lost on respawn becomes seconds at the runner's speed. Example: 20 units at
		// speed 10 gives 2 seconds back, and a negative difference adds elapsed time instead.
		float diffTime = diffDistance / evt.runner.GetComponent<MazeMovement.RunnerConfiguration>().runningSpeed;
						
		SetTimerBack(diffTime);

		playerDistance = playerDistanceInSegment;
	}
	
	void OnProgressUpdated(RunnerProgressUpdateEvent evt)
	{
		playerDistance = evt.distanceInLevel;
	}
}
