/*
 * Keeps the current level's play statistics in LevelSelection.currentLevelData while the component
 * is enabled. Each run start adds a try, each death adds a death and saves, and each winning end
 * adds a win and saves.
 */
using UnityEngine;
using MazeRunner;

public class DataTracker : MonoBehaviour
{
	public DataTracker() {

	}
	
	void OnEnable() {
		GlobalEvents.Subscribe<RunnerBeginEvent>( OnBegin, true );
		GlobalEvents.Subscribe<RunnerEndEvent>( OnEnd, true );
		GlobalEvents.Subscribe<RunnerDiedEvent>( OnDied, true );
	}

	void OnDisable() {
		GlobalEvents.Unsubscribe<RunnerBeginEvent>( OnBegin );
		GlobalEvents.Unsubscribe<RunnerEndEvent>( OnEnd );
		GlobalEvents.Unsubscribe<RunnerDiedEvent>( OnDied ); 
	}

	void OnBegin(RunnerBeginEvent evt) {
		++LevelSelection.currentLevelData.numberOfTries;
	}

	void OnDied( RunnerDiedEvent evt ) {
		++LevelSelection.currentLevelData.deathCount;
		// OnBegin does not save, so a new try count is written only when a death or a win triggers
		// this save.
		SaveState.SaveLevelData( SaveState.GetCurrentUserID(), LevelSelection.currentLevelData );
	}

	void OnEnd(RunnerEndEvent evt) {
		if(evt.result == RunnerEndEvent.RESULT.WIN) {
			++LevelSelection.currentLevelData.numberOfWins;
			SaveState.SaveLevelData( SaveState.GetCurrentUserID(), LevelSelection.currentLevelData );
		}
	}

}
