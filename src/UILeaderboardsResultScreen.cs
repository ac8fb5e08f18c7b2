/*
 * During the tutorial, authenticating sets Passive, which hides every panel, instead of loading
 * the level's leaderboard.
 */
using UnityEngine;

public class UILeaderboardsResultScreen : UILeaderboards
{
    protected override void OnUserAuthenticated(UserData.SocialUser socialUser)
    {
        if (LevelSelection.IsTutorial) State = LeaderboardState.Passive;
        else base.OnUserAuthenticated(socialUser);
    }
}
