/*
 * In each LateUpdate, estimates how long the player will take to reach every obstacle ahead, both
 * with and without sprinting. It walks the current segment, then each exit of every connected
 * segment, up to the configured depth.
 */
using UnityEngine;
using MazeRuntime;



public class RuntimePlayerDataInjector : MonoBehaviour 
{
	[SerializeField]
	private MazeUpdater maze;
	[SerializeField]
	private MazeConfiguration configuration;

	void UpdateObstacles(Segment segment, SegmentPath currentPath, float startDistance, float totalDistance, int depth)
	{
		// depth counts the levels that remain, so a depth of 0 still processes this segment.
		if(depth < 0 || segment == null) return;
		depth--;

		foreach(ObstacleData ob in segment.obstacleManager.obstacles)
		{
			// Time is the obstacle's distance along the path, minus the player's distance on it,
			// plus distance carried from earlier segments, all divided by speed. For example,
			// curveTime 0.5 on a 40-unit path with the player at 10 gives (20 - 10 + 0) / speed.
			ob.data.playerTimeDistance = (ob.curveTime * currentPath.length - startDistance + totalDistance) / maze.currentPlayerSpeed;
			ob.data.playerTimeDistanceWithoutSprint = (ob.curveTime * currentPath.length - startDistance + totalDistance) / maze.currentPlayerSpeedWithoutSprint;
		}
		
		if(currentPath != null && currentPath.connectedSegment != null)
		{
			foreach(SegmentPath path in currentPath.connectedSegment.exits)
			{
				// Each exit of the next segment starts at distance 0, with the rest of this path
				// added to the running total.
				UpdateObstacles(currentPath.connectedSegment, path, 0, totalDistance + (currentPath.length - startDistance), depth);
			}
		}
	}

	void LateUpdate()
	{
		if(maze.currentPlayerSegment != null && maze.currentPlayerPath != null)
		{
			// The player's distance along the path is their path time multiplied by the path
			// length.
			UpdateObstacles(maze.currentPlayerSegment, maze.currentPlayerPath, maze.currentPlayerTime * maze.currentPlayerPath.length, 0, (int)configuration.obstacleDepth);
		}
	}
	
	void OnDrawGizmos()
	{
		if(maze.currentPlayerSegment == null || maze.currentPlayerPath == null) return;
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(maze.currentPlayerSegment.position, 5);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(maze.currentPlayerPath.beginPoint, 3);
	}
}
