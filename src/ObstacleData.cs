using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An obstacle placed on a segment: its object, its data, which its behaviours are given, and how
/// far along the segment's main path it stands (its curve time).
/// </summary>
public class ObstacleData {
	public readonly GameObject gameObject;
	public readonly ObstacleBehaviourData data;
	public readonly float curveTime;

	public ObstacleData(Segment segment, GameObject obstacle, SerializedObstacleData serialized) {
		gameObject = obstacle;
		data = serialized.behaviourData;
		curveTime = segment.pathContainer.mainPath.GetTime(obstacle.transform.position);
		foreach (ObstacleBehaviour behaviour in obstacle.GetComponentsInChildren<ObstacleBehaviour>(true)) {
			behaviour.SetData(data);
		}
	}
}

/// <summary>
/// The obstacles placed on one segment.
/// </summary>
public class ObstacleManager {
	private readonly List<ObstacleData> _obstacles = new List<ObstacleData>();

	public IEnumerable<ObstacleData> obstacles {
		get { return _obstacles; }
	}

	public void RegisterObstacle(ObstacleData obstacle) {
		_obstacles.Add(obstacle);
	}

	/// <summary>
	/// Puts every obstacle still there back as it was at the start, for a run resumed here.
	/// </summary>
	public void ResetObstacles() {
		foreach (ObstacleData obstacle in _obstacles) {
			if (obstacle.gameObject != null) {
				foreach (ObstacleBehaviour behaviour in obstacle.gameObject.GetComponentsInChildren<ObstacleBehaviour>(true)) {
					behaviour.Reset();
				}
			}
		}
	}
}
