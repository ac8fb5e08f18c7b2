/// <summary>
/// The best times of the levels, as the player's data keeps them, and how a run's time compares with
/// the best before it: less time is better, and no best yet makes a first run.
/// </summary>
public static class PersonalBestTime {

	public enum ResultState {
		FirstRun,
		Improved,
		Regressed,
	}

	public static float GetPersonalBestForLevel(MazeRunner.Level level) {
		return SaveState.LoadPlayerData(SaveState.GetCurrentUserID()).GetPersonalBestForLevel(level);
	}

	public static ResultState GetResultState(float oldBest, float time) {
		if (float.IsPositiveInfinity(oldBest)) {
			return ResultState.FirstRun;
		}
		return time < oldBest ? ResultState.Improved : ResultState.Regressed;
	}
}
