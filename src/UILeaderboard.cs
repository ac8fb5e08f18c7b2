using System;
using UnityEngine;

/// <summary>
/// The scores of a level, for everyone or among friends. No leaderboard service is reachable, so
/// a request to show one answers at once that none was loaded.
/// </summary>
public class UILeaderboard : MonoBehaviour {

	public event Action<bool> LeaderboardLoaded = (success) => { };

	public void ShowLeaderboardByLevel(MazeRunner.Level level) {
		LeaderboardLoaded(false);
	}

	public void ShowGlobalLeaderboard() {
		LeaderboardLoaded(false);
	}

	public void ShowFriendsLeaderboard() {
		LeaderboardLoaded(false);
	}
}
