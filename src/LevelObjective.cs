using System;
using UnityEngine;

/// <summary>
/// Base for a level's optional objective. Subclasses subscribe in TrackObjective, release in
/// OnClear, and decide completion in OnLevelEnd.
/// </summary>
public abstract class LevelObjective {

	public event Action onStatusChanged = new Action(() => {});

	protected abstract void OnClear();
	protected abstract void OnLevelEnd();

	/// <summary>
	/// Kept in the level data. Setting true fires Complete only on a false-to-true change.
	/// </summary>
	public bool Completed {
		get {
			return levelData.IsObjectiveCompleted(Identifier);
		}
		protected set {
			if (Completed != value) {
				levelData.SetObjectiveCompleted(Identifier, value);
				if( value ) {
					Complete();
				}
			}
		}
	}

	public virtual int CurrentValue { get { return 0; } }
	public virtual int TotalValue { get { return 0; } }

	public LevelData levelData { get; private set; }

	protected MazeRunner.Level trackedLevel;

	public readonly Localization.LocalizedStringItem story;
	public readonly Localization.LocalizedStringItem assignment;
	public readonly string iconName;

	public LevelObjective( MazeRunner.Level level, string storyKey, string assignmentKey, string iconName ) {
		trackedLevel = level;
		story = new Localization.LocalizedStringItem( "newobjectives", storyKey, StringItem.Effect.NoEffect );
		assignment = new Localization.LocalizedStringItem( "newobjectives", assignmentKey, StringItem.Effect.NoEffect );
		this.iconName = iconName;

		// Each objective loads its own LevelData for the current user, separate from the creator's
		// copy.
		levelData = SaveState.LoadLevelData( SaveState.GetCurrentUserID(), trackedLevel );
	}

	/// <summary>
	/// Gets the objective's unique string identifier.
	/// </summary>
	public string Identifier {
		get {
			// The runtime type name is the key in save data, so renaming an objective class
			// orphans its saved progress.
			return GetType().ToString();
		}
	}

	/// <summary>
	/// Complete this objective and marking it as such.
	/// </summary>
	private void Complete() {
		GlobalEvents.Invoke(new ObjectiveCompletedEvent(this));
	}

	/// <summary>
	/// Clear all common and internal state from this objective.
	/// </summary>
	public void Clear()
	{
		GlobalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
		OnClear();
	}

	protected void OnStatusChanged() {
		onStatusChanged();
	}

	/// <summary>
	/// Handle completion of the level. Deletegate to the objectives.
	/// </summary>
	/// <param name="evt">Evt.</param>
	private void OnRunnerEnd(RunnerEndEvent evt) {
		if (evt.result == RunnerEndEvent.RESULT.WIN) {
			OnLevelEnd();
			Clear();
		}
	}

	/// <summary>
	/// Validates if the objective is still valid
	/// </summary>
	/// <returns><c>true</c>, if the objective is valid, <c>false</c> if the objective shouldn't be tracked</returns>
	public bool ValidateObjective( MazeRunner.Level level ) {
		// An objective completed in any earlier run is never offered again.
		if (Completed) { // if it's been finished at any time, return false
			return false;
		}
		return ValidateObjectiveRequirements();
	}

	public void Track() {
		// Resets the saved flag before subscribing, so a retried objective starts uncompleted.
		levelData.SetObjectiveCompleted(Identifier, false);
		GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd, false);
		GlobalEvents.Invoke(new ObjectiveStartedEvent(this));

		TrackObjective();
	}

	/// <summary>
	/// Validates the objective's requirements.
	/// </summary>
	/// <returns><c>true</c>, if objective is possible, <c>false</c> otherwise.</returns>

	protected abstract bool ValidateObjectiveRequirements();
	protected abstract void TrackObjective();
}
