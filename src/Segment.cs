using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of the maze: its paths, its lanes, its theme and its bounds. Its exits are the paths
/// that lead on to a next segment.
/// </summary>
public class Segment : MonoBehaviour {

	[SerializeField] private MazeTheme _theme;
	[SerializeField] private LaneRange _laneRange;
	[SerializeField] private Bounds _bounds;
	[SerializeField] private bool _respawnInThisSeg;

	private ObstacleManager _obstacleManager;

	public MazeTheme theme {
		get { return _theme; }
	}

	public LaneRange laneRange {
		get { return _laneRange; }
	}

	public Bounds bounds {
		get { return _bounds; }
	}

	/// <summary>
	/// Whether a revived runner may start again in this segment.
	/// </summary>
	public bool RespawnInThisSeg {
		get { return _respawnInThisSeg; }
	}

	public Vector3 position {
		get { return transform.position; }
		set { transform.position = value; }
	}

	public Vector3 direction {
		set { transform.forward = value; }
	}

	/// <summary>
	/// How far into the level the segment starts.
	/// </summary>
	public float entryDistance { get; set; }
	public string runtimeHazardIdentifier { get; set; }
	public int runtimeNodeIdentifier { get; set; }
	public int runtimeID { get; set; }
	public SegmentSpawnData spawnData { get; set; }

	public ObstacleManager obstacleManager {
		get { return _obstacleManager ?? (_obstacleManager = new ObstacleManager()); }
	}

	public Transform trans {
		get { return transform; }
	}

	public SegmentPathContainer pathContainer {
		get { return GetComponentInChildren<SegmentPathContainer>(true); }
	}

	/// <summary>
	/// The main path first, then the side paths.
	/// </summary>
	private IEnumerable<SegmentPath> paths {
		get {
			yield return pathContainer.mainPath;
			foreach (SegmentPath path in pathContainer.sidePaths) {
				yield return path;
			}
		}
	}

	public IEnumerable<SegmentPath> exits {
		get {
			foreach (SegmentPath path in paths) {
				if (!path.deadEnd) {
					yield return path;
				}
			}
		}
	}

	public SegmentPath GetPathById(string uid) {
		foreach (SegmentPath path in paths) {
			if (path.uid == uid) {
				return path;
			}
		}
		return null;
	}
}
