using UnityEngine;

/// <summary>
/// Sent when the runner has been made, with its object.
/// </summary>
public class RunnerSpawnedEvent {
	public readonly GameObject runner;

	public RunnerSpawnedEvent(GameObject runner) {
		this.runner = runner;
	}
}

/// <summary>
/// Sent when a run starts, with the area, the level's saved data and how many times it was tried
/// before.
/// </summary>
public class RunnerBeginEvent {
	public readonly MazeRunner.Area area;
	public readonly LevelData levelData;
	public readonly int attempt;

	public RunnerBeginEvent(MazeRunner.Area area, LevelData levelData, int attempt) {
		this.area = area;
		this.levelData = levelData;
		this.attempt = attempt;
	}
}

/// <summary>
/// Sent when the runner dies, with what killed it and where.
/// </summary>
public class RunnerDiedEvent {
	public enum Reason {
		GRIEVER_HIT,
		TIMEOUT,
	}

	public readonly Reason reason;

	/// <summary>
	/// The hazard of the segment where the runner died.
	/// </summary>
	public readonly string hazardName;

	public RunnerDiedEvent(Reason reason, string hazardName) {
		this.reason = reason;
		this.hazardName = hazardName;
	}
}

/// <summary>
/// Sent when the runner is brought back to life, with how and for how many gems.
/// </summary>
public class RunnerReviveEvent {
	public readonly string method;
	public readonly int cost;

	public RunnerReviveEvent(string method, int cost) {
		this.method = method;
		this.cost = cost;
	}
}

/// <summary>
/// Sent when the runner enters a segment, with the distance into the level where it starts.
/// </summary>
public class RunnerProgressUpdateEvent {
	public readonly float distanceInLevel;

	public RunnerProgressUpdateEvent(float distanceInLevel) {
		this.distanceInLevel = distanceInLevel;
	}
}

/// <summary>
/// Sent every ten or so units run; the maze updater gives the total and the part since the last one.
/// </summary>
public class DistanceRunEvent {
	public DistanceRunEvent(float total, float delta) {
	}
}

public class RunnerSlideEvent {}
public class RunnerSprintEvent {}
public class RunnerSprintEndEvent {}
public class RunnerStumbledEvent {}

/// <summary>
/// Sent before the maze of a run is built.
/// </summary>
public class PreMazeCreationEvent {}

/// <summary>
/// Sent when a dead runner's ragdoll has been made, with its object.
/// </summary>
public class RagdollSpawnedEvent {
	public GameObject ragdoll;
}

/// <summary>
/// Asks the camera to shake for a time, this far from its place at most.
/// </summary>
public class CameraShakeEvent {
	public readonly float duration;
	public readonly float intensity;

	public CameraShakeEvent(float duration, float intensity) {
		this.duration = duration;
		this.intensity = intensity;
	}
}

/// <summary>
/// Stops a camera shake.
/// </summary>
public class CameraShakeStopEvent {}
