/// <summary>
/// Asks the HUD to show the counter a screen needs: the XP bar, or the clues found in all.
/// </summary>
public class HUDClueCounterToggleEvent {

	public enum CounterType {
		XPBar,
		TotalClues
	}

	public HUDClueCounterToggleEvent(CounterType counterType) {
	}
}
