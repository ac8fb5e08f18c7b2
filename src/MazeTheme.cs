/// <summary>
/// The parts of the maze a segment or hazard belongs to; a level runs from the glade through them
/// and back.
/// </summary>
public enum MazeTheme {
	GLADE,
	THE_NARROWS,
	INNER_RING,
	GRIEVER_HALLS,
	HIGHER_GROUNDS,
	THE_FLOODS,
}
