/// <summary>
/// Steps of the new user's flow through the game, announced as they are reached.
/// </summary>
public enum NUFState {
	INTRO_START,
	INTRO_END,
	LOADING_TUTORIAL,
	LOADING_GLADE,
	LOADING_RUN,
	START_INTERSTITIAL,
	END_INTERSTITIAL,
	GLADE,
	BOX,
	DAILY_GIFT,
	MAP_ROOM,
	LEVEL_SELECT,
	RUNNER_SELECT,
	UPGRADE_SCREEN,
	STORE_OPEN,
	STORE_ITEM_BOUGHT,
	STORE_CLOSE,
	LEVEL_RESULTS,
	TUTORIAL_RESULTS,
}

public class NUFEvent {
	public readonly NUFState state;

	public NUFEvent(NUFState state) {
		this.state = state;
	}
}
