/*
 * Map-room leaderboard panel with global and friends toggles. Checking either toggle while logged
 * in sets Loading and asks uiLeaderboard for that board. A successful load then resets the scroll
 * panel before the base class updates State.
 */
using UnityEngine;

public class UILeaderboardsMaproom : UILeaderboards
{
    [SerializeField] private UIToggle globalToggle;
    [SerializeField] private UIToggle friendsToggle;
    [SerializeField] private UIDraggablePanel panel;

    protected override void Awake()
    {
        base.Awake();
        globalToggle.onCheckedChanged += OnGlobalToggle;
        friendsToggle.onCheckedChanged += OnFriendsToggle;
    }

    protected override void OnLeaderboardLoaded(bool success)
	{
        if (success)
        {
            // Checked before base changes State, so the reset runs for the load that set the panel
            // Loading.
            if (State == LeaderboardState.Loading) panel.ResetPosition();
        }
        base.OnLeaderboardLoaded(success);
	}

    private void OnGlobalToggle(bool checkedToggle)
    {
        // Unchecking also raises the event. It is ignored, so only the newly checked toggle
        // requests a board.
        if (!checkedToggle || !LoggedInToFacebook) return;
        State = LeaderboardState.Loading;
        uiLeaderboard.ShowGlobalLeaderboard();
    }

    private void OnFriendsToggle(bool checkedToggle)
    {
        if (!checkedToggle || !LoggedInToFacebook) return;
        State = LeaderboardState.Loading;
        uiLeaderboard.ShowFriendsLeaderboard();
    }
}
