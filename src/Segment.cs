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

	public MazeTheme theme {
		get { return _theme; }
	}

	public LaneRange laneRange {
		get { return _laneRange; }
	}

	public Bounds bounds {
		get { return _bounds; }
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
