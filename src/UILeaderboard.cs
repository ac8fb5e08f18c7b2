using System;
using UnityEngine;
using Sticky.GameServices;

/// <summary>
/// Loads a level's global and friends leaderboards from the game server for the signed-in player,
/// keeps the last few levels' boards, and shows one of them in its leaderboard display.
/// </summary>
public class UILeaderboard : MonoBehaviour
{
    private const int CACHE_SIZE = 10;

    /// <summary>
    /// Both leaderboards of one level, kept together in the cache.
    /// </summary>
    public class CachedLeaderboardSet
    {
        public Leaderboard global;
        public Leaderboard friends;
    }

    [SerializeField] private UIBetterLeaderboard leaderboard;

    public event Action<bool> LeaderboardLoaded = (success) => { };

    private readonly ObjectLoader loader = new ObjectLoader(CACHE_SIZE, LoadLeaderboards);

    /// <summary>
    /// Shows the level's boards, loading them unless cached; a set that failed to load is dropped
    /// from the cache so the next request asks again.
    /// </summary>
    public void ShowLeaderboardByLevel(MazeRunner.Level level)
    {
        loader.Load(level.name, delegate(CachedLeaderboardSet set)
        {
            leaderboard.SetLeaderboard(UIBetterLeaderboard.LeaderboardType.Global, set.global);
            leaderboard.SetLeaderboard(UIBetterLeaderboard.LeaderboardType.Friends, set.friends);
            bool success = IsLoaded(set.global) && IsLoaded(set.friends);
            if (!success) loader.Remove(level.name);
            LeaderboardLoaded(success);
        });
    }

    public void ShowGlobalLeaderboard()
    {
        leaderboard.SetType(UIBetterLeaderboard.LeaderboardType.Global);
        LeaderboardLoaded(IsLoaded(leaderboard.CurrentLeaderboard));
    }

    public void ShowFriendsLeaderboard()
    {
        leaderboard.SetType(UIBetterLeaderboard.LeaderboardType.Friends);
        LeaderboardLoaded(IsLoaded(leaderboard.CurrentLeaderboard));
    }

    private static bool IsLoaded(Leaderboard board)
    {
        return board != null && board.status == Leaderboard.Status.Loaded;
    }

    /// <summary>
    /// Loads the global board, then the friends board, with the session's token.
    /// </summary>
    private static void LoadLeaderboards(string levelName, Action<CachedLeaderboardSet> callback)
    {
        var set = new CachedLeaderboardSet
        {
            global = new Leaderboard("global", levelName),
            friends = new Leaderboard("friends", levelName)
        };
        string token = UserData.SocialWrapper.CurrentApiToken;
        set.global.Load(token, () => set.friends.Load(token, () => callback(set)));
    }
}
