/*
 * Counts RunnerDiedEvent notifications from TrackObjective until OnClear unsubscribes. The
 * objective is marked completed at level end only if no death was counted, and any level is valid
 * for it.
 */
using UnityEngine;

using MazeRunner;

public class DoNotDieObjective : LevelObjective
{
	private SecureInt deathCount = 0;
	public DoNotDieObjective(Level level) : base(level, "newobjective_norevive_story", "newobjective_norevive_assignment", "Icon_NoRevive")
	{
	}

	protected override void TrackObjective ()
	{
		//subscribe to the died event, so when the runner dies DoNotDieObjective.OnDied will get called
		Debug.Log("TRACKING DEATH");
		GlobalEvents.Subscribe<RunnerDiedEvent>(OnDied, false);
	}
	
	protected override bool ValidateObjectiveRequirements ()
	{
		return true;
	}

	private void OnDied (RunnerDiedEvent evt)
	{
		this.deathCount++;
	}
	
	protected override void OnClear ()
	{
		GlobalEvents.Unsubscribe<RunnerDiedEvent>(OnDied);
	}
	

	protected override void OnLevelEnd ()
	{
		Debug.Log("DIED: " + this.deathCount + " of 0");
		// A single death fails it. Nothing shown resets deathCount, so a reused instance keeps its
		// earlier deaths.
		if(this.deathCount == 0)
			this.Completed = true;
	}

}
