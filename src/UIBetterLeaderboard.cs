/*
 * Shows one of two Leaderboard objects, global or friends, in a fixed set of row widgets.
 * SetLeaderboard stores a board for each type and SetType switches which type is current. Either
 * call, and OnEnable, restarts a coroutine that shows the loading panel until the current board
 * exists and has finished loading. After that it shows the error panel or the rows. Setting
 * CurrentDisplayState switches among the three panels and refills the rows when the state is
 * Visible.
 */
using UnityEngine;
using Sticky.GameServices;
using System.Collections;

public class UIBetterLeaderboard : MonoBehaviour
{
    public enum LeaderboardType
    {
        Global,
        Friends
    }

    public enum DisplayState
    {
        Unavailable,
        Visible,
        Loading
    }

    [SerializeField] private LeaderboardType currentLeaderboardType;
    [SerializeField] private UILeaderboardEntry[] leaderboardEntries;
    [SerializeField] private GameObject unavailableState;
    [SerializeField] private GameObject visibleState;
    [SerializeField] private GameObject loadingState;
    private DisplayState currentDisplayState;

    public Leaderboard CurrentLeaderboard
    {
        get { return currentLeaderboardType == LeaderboardType.Global ? globalLeaderboard : friendsLeaderboard; }
    }

    public DisplayState CurrentDisplayState
    {
        get
        {
            return currentDisplayState;
        }
        // Exactly one of the three panel objects is active after each assignment. Every Visible
        // assignment reads currentPage again.
        private set
        {
            currentDisplayState = value;

            unavailableState.SetActive(currentDisplayState == DisplayState.Unavailable);
            visibleState.SetActive(currentDisplayState == DisplayState.Visible);
            loadingState.SetActive(currentDisplayState == DisplayState.Loading);

            if (currentDisplayState == DisplayState.Visible)
            {
                UpdateEntries();
            }
        }
    }

    public int LeaderboardLength
    {
        get { return leaderboardEntries.Length; }
    }

    private Leaderboard globalLeaderboard;
    private Leaderboard friendsLeaderboard;
    public void SetLeaderboard(LeaderboardType type, Leaderboard leaderboard)
    {
        switch (type)
        {
            case LeaderboardType.Global:
                globalLeaderboard = leaderboard;
                break;
            case LeaderboardType.Friends:
                friendsLeaderboard = leaderboard;
                break;
        }

        // A board for the type not shown is only stored. It appears once SetType switches to that
        // type.
        if (type == currentLeaderboardType) UpdateDisplay();
    }

    public void SetType(LeaderboardType type)
    {
        // Choosing the type already shown does nothing, so it does not refresh.
        if (type == currentLeaderboardType) return;
        currentLeaderboardType = type;
        UpdateDisplay();
    }

    protected void OnEnable()
    {
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        // Stop then start by name keeps only one wait loop running.
        StopCoroutine("DoUpdateDisplay");
        StartCoroutine("DoUpdateDisplay");
    }

    private IEnumerator DoUpdateDisplay()
    {
        // A missing board counts as loading. The loading panel stays until SetLeaderboard supplies
        // a board for the current type, and Loading is reassigned every frame meanwhile.
        while (CurrentLeaderboard == null || CurrentLeaderboard.status == Leaderboard.Status.Loading)
        {
            CurrentDisplayState = DisplayState.Loading;
            yield return null;
        }
        CurrentDisplayState = CurrentLeaderboard.status == Leaderboard.Status.Error ?
            DisplayState.Unavailable : DisplayState.Visible;
    }

    private void UpdateEntries()
    {
        for (var i = 0; i < leaderboardEntries.Length; i++)
        {
            UILeaderboardEntry entry = leaderboardEntries[i];
            // Rows past the page are hidden. With 10 rows and a page count of 3, rows 0–2 are
            // filled and rows 3–9 are hidden.
            if (i > CurrentLeaderboard.currentPage.count - 1)
            {
                entry.gameObject.SetActive(false);
                continue;
            }

            LeaderboardEntry leaderboardEntry = CurrentLeaderboard.currentPage[i];
            entry.gameObject.SetActive(true);
            entry.SetProperties(leaderboardEntry.Rank, leaderboardEntry.User.name, leaderboardEntry.Score, leaderboardEntry.User.picture);
        }
    }
}
