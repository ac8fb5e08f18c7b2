using UnityEngine;

/// <summary>
/// Keeps the objective tracked in this run for the pause and result screens, marks its completion
/// in the level's saved data, and tells which objective the level offers next.
/// </summary>
public class LevelObjectiveMonitor : MonoBehaviour {

	/// <summary>
	/// What the screens show of an objective: its texts, icon and target, and whether it is done.
	/// </summary>
	public class LevelObjectiveDescription {
		private readonly LevelObjective objective;

		public LevelObjectiveDescription(LevelObjective objective) {
			this.objective = objective;
		}

		public Localization.LocalizedStringItem story { get { return objective.story; } }
		public Localization.LocalizedStringItem assignment { get { return objective.assignment; } }
		public string iconName { get { return objective.iconName; } }
		public int TotalValue { get { return objective.TotalValue; } }
		public bool Completed { get { return objective.Completed; } }
	}

	public LevelObjectiveDescription CurrentObjectiveDescription { get; private set; }

	/// <summary>
	/// The objective the level picks once the current one is done, or null when none is left.
	/// </summary>
	public LevelObjectiveDescription NextObjectiveDescription {
		get {
			LevelObjective next = LevelObjectiveCreator.Create(LevelSelection.currentLevel).Random();
			return next == null ? null : new LevelObjectiveDescription(next);
		}
	}

	private void Awake() {
		GlobalEvents.Subscribe<ObjectiveStartedEvent>(OnObjectiveStarted);
		GlobalEvents.Subscribe<ObjectiveCompletedEvent>(OnObjectiveCompleted);
	}

	private void OnDestroy() {
		GlobalEvents.Unsubscribe<ObjectiveStartedEvent>(OnObjectiveStarted);
		GlobalEvents.Unsubscribe<ObjectiveCompletedEvent>(OnObjectiveCompleted);
	}

	private void OnObjectiveStarted(ObjectiveStartedEvent evt) {
		CurrentObjectiveDescription = new LevelObjectiveDescription(evt.Objective);
	}

	private void OnObjectiveCompleted(ObjectiveCompletedEvent evt) {
		SaveState.SaveLevelData(SaveState.GetCurrentUserID(), evt.Objective.levelData);
	}
}
