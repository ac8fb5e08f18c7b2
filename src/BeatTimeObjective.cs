/*
 * Level objective completed when the run beats the player's stored personal best. TrackObjective
 * saves the old best before play, and OnLevelEnd compares it with the TimedRunTracker's remaining
 * time. It only applies to levels with no GrieverChaseBeginTrigger in their runtime data.
 */
using UnityEngine;

using MazeRunner;
using StarResult = PersonalBestTime.ResultState;

public class BeatTimeObjective : LevelObjective
{

	private float oldBest;

	public BeatTimeObjective(Level level) : base(level, "newobjective_improve_time_story", "newobjective_improve_time_assignment", "Icon_Character_Time")
	{
	}
	
	protected override void TrackObjective ()
	{
		//grab old pb			
		oldBest = PersonalBestTime.GetPersonalBestForLevel(trackedLevel);
		Debug.Log("TRACKING TIME");
	}
	
	protected override bool ValidateObjectiveRequirements ()
	{
		return this.trackedLevel.GetRuntimeCount (typeof(GrieverChaseBeginTrigger)) == 0;
	}

	protected override void OnLevelEnd ()
	{
		var time = Hierarchy.GetComponentWithTag<TimedRunTracker>("TimedRunTracker");
		
		if(PersonalBestTime.GetResultState(oldBest, time.remaining) == StarResult.Improved)
		{
			this.Completed = true;
		}
	}

	protected override void OnClear ()
	{
	}
}
