/*
 * Restarts a maze run in place. It restores segments and obstacles, picks where to respawn, and
 * spawns a countdown as the pre-game phase.
 */
using UnityEngine;


public class PlayFromLastPosition : MazeInitializationScreen
{
	[SerializeField] private GameObject countDownPrefab;

	protected override Coroutine InitializeMaze ()
	{
		mazeCreator.SetAllSegmentsVisible();
		mazeCreator.ResetObstacles();
		mazeCreator.AddMissingSegments(LevelSelection.currentLevelData);
		return null;
	}
	protected override Segment StartSegment ()
	{
		// Falls back to the respawn segment when there is no current segment or that segment does
		// not allow respawning in it.
		if (mazeUpdater.currentPlayerSegment != null && mazeUpdater.currentPlayerSegment.RespawnInThisSeg)
		{
			return mazeUpdater.currentPlayerSegment;
		}
		else
		{
			return mazeUpdater.respawnSegment;
		}
	}

	protected override Coroutine PreGamePhase ()
	{
		CameraFader.Fade(CameraFader.Type.Game,0f,0f);
		MazeCountDown.Create(countDownPrefab,transform.parent);
		return null;
	}
}
