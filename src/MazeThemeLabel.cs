/// <summary>
/// A finer label of a hazard within its theme; a level's theme zones may ask for labels.
/// </summary>
public enum MazeThemeLabel {
	NONE,
}
