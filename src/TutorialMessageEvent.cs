/// <summary>
/// Asks the tutorial message screen to show a localized instruction with an arrow.
/// </summary>
public class TutorialMessageEvent {
	public readonly string message;
	public readonly int arrow;

	public TutorialMessageEvent(string message, int arrow) {
		this.message = message;
		this.arrow = arrow;
	}
}

/// <summary>
/// Hides the tutorial message that the event it carries showed.
/// </summary>
public class StopTutorialMessageEvent {
	public readonly TutorialMessageEvent evt;

	public StopTutorialMessageEvent(TutorialMessageEvent evt) {
		this.evt = evt;
	}
}
