/*
 * Objective met by winning a level with a griever chase and no griever-hit death. It is offered
 * only when the level counts at least one GrieverChaseBeginTrigger, counts GRIEVER_HIT deaths
 * while tracked, and on a winning end sets Completed if that count is still zero.
 */
using System;
using MazeRunner;
using UnityEngine;

public class SurviveGrieverObjective : LevelObjective {
	SecureInt deathCount = 0;

	public SurviveGrieverObjective( MazeRunner.Level level ) : base(
		level,
		"newobjective_griever_story",
		"newobjective_griever_assignment",
		"Icon_Griever"
	) {

	}

	protected override void TrackObjective () {
		Debug.Log ("TRACKING DEATH BY GRIEVERT");
		GlobalEvents.Subscribe<RunnerDiedEvent>(OnDied, false);
	}

	protected override bool ValidateObjectiveRequirements () {
		return trackedLevel.GetRuntimeCount(typeof(GrieverChaseBeginTrigger)) > 0;
	}

	private void OnDied( RunnerDiedEvent evt ) {
		if (evt.reason == RunnerDiedEvent.Reason.GRIEVER_HIT) {
			deathCount++;
		}
	}

	protected override void OnClear () {
		GlobalEvents.Unsubscribe<RunnerDiedEvent>(OnDied);
	}

	protected override void OnLevelEnd () {
		if( deathCount == 0 ) {
			Completed = true;
		}
	}
}
