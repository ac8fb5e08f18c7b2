using UnityEngine;
using System;

using MazeRunner;

public class BreakCratesObjective : LevelObjective
{
	private SecureInt crateCount = 0;
	private SecureInt brokenCount = 0;

	public override int CurrentValue { get { return brokenCount; } }
	public override int TotalValue { get { return crateCount; } }
	

	public BreakCratesObjective(Level level) : base(level, "newobjective_crates_story", "newobjective_crates_assignment", "Icon_Crate")
	{
		//pull out number of crates in level that is at least minimum percent
		float totalCrates = this.trackedLevel.GetRuntimeCount(typeof(Crate));
		float crateFloat = MazeRunner.GameCore.CRATE_OBJECTIVE_MINIMUM_PERCENT;
		int crateMinimum = Mathf.RoundToInt(totalCrates * crateFloat);

		// At least 1, so a level with crates can never complete with nothing broken.
		this.crateCount = Mathf.Max(1, crateMinimum);
	}
	
	protected override void TrackObjective ()
	{
		//subscribe to crate destroying event
		GlobalEvents.Subscribe<CrateBrokenEvent>(OnCrateBroken, false);
		// Builds the runtime track if it has not been built yet, so runtime counts become
		// available.
		trackedLevel.Convert();
	}

	protected override bool ValidateObjectiveRequirements ()
	{
		return this.trackedLevel.GetRuntimeCount(typeof(Crate)) > 0;
	}

	private void OnCrateBroken (CrateBrokenEvent evt)
	{
		//increment the broken crate count
		this.brokenCount++;
		OnStatusChanged();
	}
	
	protected override void OnClear () 
	{
		// Must mirror the Subscribe in TrackObjective so a cleared objective stops counting.
		GlobalEvents.Unsubscribe<CrateBrokenEvent>(OnCrateBroken);
		//clear all subscriptions listenting to destorying crates
	}
	
	protected override void OnLevelEnd ()
	{
		Debug.Log("CRATES: " + this.brokenCount + " of " + this.crateCount);
		if(this.brokenCount >= this.crateCount)
			this.Completed = true;
	}
}
