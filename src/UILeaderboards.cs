/*
 * Abstract base for leaderboard panels that depend on a social login. OnEnable subscribes to the
 * login button, the social wrapper's authentication events and uiLeaderboard's load completion,
 * then picks LoggedOut or Visible. OnDisable removes the same handlers. Each assignment to State
 * restarts a coroutine that activates the matching panel object. LoadLeaderboard remembers the
 * level so that a later successful authentication loads that level's board again.
 */
using UnityEngine;
using System.Collections;

public abstract class UILeaderboards : MonoBehaviour
{
    public const float LOADING_DELAY = 1f;

    public enum LeaderboardState
    {
        LoggedOut,
        Visible,
        Loading,
        /// <summary>
        /// Passive matches none of the three panel objects, so all of them are hidden.
        /// </summary>
        Passive
    }

    [SerializeField] protected GameObject bonusContainer;
    [SerializeField] protected UILabel bonusLabel;
    [SerializeField] protected UIButton loginButton;
    [SerializeField] protected UILeaderboard uiLeaderboard;

    [SerializeField] protected GameObject loggedOutState;
    [SerializeField] protected GameObject visibleState;
    [SerializeField] protected GameObject loadingState;

    protected MazeRunner.Level currentLevel;

    private LeaderboardState _state;
    protected LeaderboardState State
    {
        get { return _state; }
        // Every assignment, even of the current value, restarts the panel switch.
        set 
        {
            var previousState = _state;
            _state = value;
            ToggleStates(previousState);
        }
    }

    protected bool LoggedInToFacebook
    {
        get { return UserData.SocialWrapper.IsLoggedIn; }
    }

    public void LoadLeaderboard(MazeRunner.Level level)
    {
        currentLevel = level;
        // The level is stored even while logged out, so that OnUserAuthenticated can load it after
        // login.
        if (!LoggedInToFacebook) return;
        State = LeaderboardState.Loading;
        uiLeaderboard.ShowLeaderboardByLevel(level);
    }

    protected virtual void Awake()
    {
        bonusLabel.SetParameter("gems", new UnlocalizedStringItem(SocialLoginBonus.GEMS_FIRST_LOGIN.ToString(), StringItem.Effect.NoEffect));
    }

    protected void OnEnable()
    {
        bonusContainer.SetActive(!SocialLoginBonus.SocialBonusCollected);
        loginButton.onClick += OnLoginClicked;
        UserData.SocialWrapper.OnUserAuthenticated += OnUserAuthenticated;
        UserData.SocialWrapper.OnUserAuthenticationFailed += OnLoggedOut;
        UserData.SocialWrapper.OnUserDisconnected += OnLoggedOut;
        uiLeaderboard.LeaderboardLoaded += OnLeaderboardLoaded;

        // A logged-in user goes straight to Visible, and no board load is requested here.
        State = UserData.SocialWrapper.IsLoggedIn ? LeaderboardState.Visible : LeaderboardState.LoggedOut;
    }

    protected void OnDisable()
    {
        loginButton.onClick -= OnLoginClicked;
        UserData.SocialWrapper.OnUserAuthenticated -= OnUserAuthenticated;
        UserData.SocialWrapper.OnUserAuthenticationFailed -= OnLoggedOut;
        UserData.SocialWrapper.OnUserDisconnected -= OnLoggedOut;
        uiLeaderboard.LeaderboardLoaded -= OnLeaderboardLoaded;
    }

    protected virtual void OnLeaderboardLoaded(bool success)
    {
        // Results that arrive after logout are ignored. A failed load shows the LoggedOut panel.
        if (!LoggedInToFacebook) return;
        State = success ? LeaderboardState.Visible : LeaderboardState.LoggedOut;
    }
    
    protected virtual void OnUserAuthenticated(UserData.SocialUser socialUser)
    {
        LoadLeaderboard(currentLevel);
    }

    private void ToggleStates(LeaderboardState previousState)
    {
        // With a delay of 0 the coroutine never yields, so StartCoroutine switches the panels
        // before it returns.
        const float delay = 0;
        StopCoroutine("DoToggleStates");
        StartCoroutine("DoToggleStates", delay);
    }

    private IEnumerator DoToggleStates(float delay)
    {
        if (delay > 0)
        {
            var t = new Timer(delay, true);
            while (t)
            { 
                yield return null;
            }
        }

        loggedOutState.SetActive(State == LeaderboardState.LoggedOut);
        visibleState.SetActive(State == LeaderboardState.Visible);
        loadingState.SetActive(State == LeaderboardState.Loading);
    }

    private void OnLoginClicked()
    {
        State = LeaderboardState.Loading;
        // The first-login bonus is granted only on success. The panel stays Loading until an
        // authentication or load event changes State.
        UserData.SocialWrapper.Login(delegate(bool success) { if (success) SocialLoginBonus.HandleFirstLoginBonus(); });
    }

    private void OnLoggedOut()
    {
        State = LeaderboardState.LoggedOut;
    }
}
