using System;

/// <summary>
/// The lanes of a segment, from min to max; lane 0 runs on the path itself.
/// </summary>
[Serializable]
public struct LaneRange {
	public int min;
	public int max;

	/// <summary>
	/// How many lanes the range holds.
	/// </summary>
	public int width {
		get { return max - min + 1; }
	}
}
