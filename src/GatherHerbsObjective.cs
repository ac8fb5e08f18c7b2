using UnityEngine;

using MazeRunner;

public class GatherHerbsObjective : LevelObjective
{
	private GameObject herbPrefab;
	private SecureInt totalHerbCount = 0;
	private SecureInt gatheredHerbCount = 0;

	public override int CurrentValue { get { return gatheredHerbCount; } }
	public override int TotalValue { get { return totalHerbCount; } }

	/// <summary>
	/// Static and shared by every instance, set while an objective is being tracked.
	/// </summary>
	public static bool IsActive
	{
		get;
		private set;
	}

	public GatherHerbsObjective(Level level) : base(level, "newobjective_herbs_story", "newobjective_herbs_assignment", "Icon_AloeVera")
	{
		//total herb count is a minimum percent of all available herbs (rounded)
		float totalHerbsAvail = this.trackedLevel.GetRuntimeCount(typeof(PickupSupply));
		float herbFloat = MazeRunner.GameCore.HERB_OBJECTIVE_MINIMUM_PERCENT;
		int herbMinimum = Mathf.RoundToInt(totalHerbsAvail * herbFloat);

		// Never below 1, so at least one herb must always be gathered.
		this.totalHerbCount = Mathf.Max(1, herbMinimum);
	}
	
	protected override void TrackObjective ()
	{
		IsActive = true;
		//subscribe to the PickupHerbEvent. when we pick up an herb it will increment the gathered count in this class.
		GlobalEvents.Subscribe<PickupHerbEvent>(OnPickupHerb, false);
		trackedLevel.Convert();
	}
	
	protected override bool ValidateObjectiveRequirements ()
	{
		return true;
	}

	//this method is called when the event is triggered.
	private void OnPickupHerb (PickupHerbEvent evt)
	{
		gatheredHerbCount++;
		OnStatusChanged();
	}
	
	protected override void OnClear ()
	{
		IsActive = false;
		// Drops the level's cached track for every user of this Level, and the next conversion
		// rebuilds it.
		trackedLevel.ClearRuntimeData();
		//unsubscribe from the pickup herb event
		GlobalEvents.Unsubscribe<PickupHerbEvent>(OnPickupHerb);
	}
	
	protected override void OnLevelEnd ()
	{
		if (this.gatheredHerbCount >= this.totalHerbCount)
			this.Completed = true;
	}
}
