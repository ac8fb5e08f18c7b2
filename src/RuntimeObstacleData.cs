using UnityEngine;

/// <summary>
/// Marks an obstacle placed in the maze with its segment, its number there, its number among the
/// level's pickups of its kind and the level data its pickups are recorded in.
/// </summary>
public class RuntimeObstacleData : MonoBehaviour {

	public int segmentID { get; private set; }
	public int obstacleID { get; private set; }
	public int obstacleSpecificID { get; private set; }
	public LevelData levelData { get; private set; }

	public void SetData(int segmentID, int obstacleID, LevelData levelData, int obstacleSpecificID) {
		this.segmentID = segmentID;
		this.obstacleID = obstacleID;
		this.levelData = levelData;
		this.obstacleSpecificID = obstacleSpecificID;
	}
}
