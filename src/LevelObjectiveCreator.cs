/*
 * Builds the pool of level objectives the current user can still get for a level and picks one.
 * The constructor loads the saved LevelData and leaves the pool empty if fewer clues were picked
 * up than the level holds or if three objectives are already completed; otherwise it instantiates
 * each given type and keeps those whose ValidateObjective passes. Random prefers the objective
 * saved as unfinished, else draws from a generator seeded with the level's sequence number, so the
 * same level and pool give the same sequence of picks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MazeRunner;

public class LevelObjectiveCreator {

	const int MAX_OBJECTIVES_PER_LEVEL = 3;

	System.Random random;
	LevelData data;

	List<LevelObjective> availableObjectives = new List<LevelObjective>();

	private LevelObjectiveCreator(MazeRunner.Level level, params Type[] types) {
		data = SaveState.LoadLevelData( SaveState.GetCurrentUserID(), level );
		random = new System.Random(level.sequenceNumber);

		level.Convert();

		//Check wheter is available
		if( data.GetNumberOfObjectsPickedup<PickupClue>() < level.GetNumberOfObstaclesOfType(WalletHelper.CurrencyTypes.Clue) ) {
			Debug.Log ("need more clues!");
			return;
		}

		if( data.GetCompletedObjectiveCount() >= MAX_OBJECTIVES_PER_LEVEL ) {
			Debug.Log("Objectives Done!");
			return;
		}

		foreach( var type in types) {
			if( typeof(LevelObjective).IsAssignableFrom(type) ) {
				// Each type needs a public constructor taking just a Level, since Activator looks
				// one up with that single argument; otherwise CreateInstance throws.
				LevelObjective objective = (LevelObjective)Activator.CreateInstance(type, new object[] {level});
				if( objective.ValidateObjective(level) ) {
					availableObjectives.Add(objective );
				}
			}
			else {
				Debug.LogError( type.ToString() + " is not a LevelObjective.");
			}
		}

		if( availableObjectives.Count == 0 ) {
			Debug.Log ("No more objectives available.");
		}
	}

	static readonly Type[] objectiveTypes = new Type[] {
		typeof(BreakCratesObjective),
		typeof(GatherHerbsObjective),
		typeof(DoNotDieObjective),
		typeof(BeatTimeObjective),
		typeof(SurviveGrieverObjective),
	};

	public static LevelObjectiveCreator Create( MazeRunner.Level level ) {
		return new LevelObjectiveCreator(level, objectiveTypes);
	}

	public static LevelObjectiveCreator Create( MazeRunner.Level level, params Type[] types ) {
		return new LevelObjectiveCreator(level, types);
	}

	public LevelObjective Random() {
		string unfinished = data.GetUnfinishedObjective();

		foreach( var objective in availableObjectives ) {
			if( objective.Identifier == unfinished ) {
				Debug.Log( objective.Identifier + " is unfinished!");
				return objective;
			}
		}

		if( availableObjectives.Count == 0) {
			return null;
		}

		// NextSingle is assumed to lie in [0,1). For example, 0.7 with 3 entries gives index 2.
		int index = Mathf.FloorToInt( random.NextSingle() * availableObjectives.Count);
		return availableObjectives[index];
	}
}
