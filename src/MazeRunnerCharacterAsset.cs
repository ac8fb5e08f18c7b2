/// <summary>
/// A runner of the maze.
/// </summary>
public class MazeRunnerCharacterAsset : CharacterAsset {
}
