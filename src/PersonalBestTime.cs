/// <summary>
/// The best times of the levels, as the player's data keeps them, and how a run's time compares with
/// the best before it. A run's time is the time it had left at the glade entrance, so more is better,
/// and no best yet makes a first run.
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

	/// <summary>
	/// How often a best of the level was beaten after the first one was set.
	/// </summary>
	public static int GetTimesPersonalBestWasBeatenForLevel(MazeRunner.Level level) {
		return SaveState.LoadPlayerData(SaveState.GetCurrentUserID()).GetTimesPersonalBestWasBeatenForLevel(level);
	}

	public static ResultState GetResultState(float oldBest, float time) {
		if (float.IsPositiveInfinity(oldBest)) {
			return ResultState.FirstRun;
		}
		return time > oldBest ? ResultState.Improved : ResultState.Regressed;
	}

	/// <summary>
	/// Keeps a won run's time as the level's best when it is the first or beats the best.
	/// </summary>
	public static void Record(MazeRunner.Level level, float time) {
		if (GetResultState(GetPersonalBestForLevel(level), time) != ResultState.Regressed) {
			SaveState.LoadPlayerData(SaveState.GetCurrentUserID()).SetPersonalBestForLevel(level, time);
			SaveState.SavePlayerData(SaveState.GetCurrentUserID());
		}
	}
}
