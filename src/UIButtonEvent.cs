/// <summary>
/// Sent when a button is tapped, with the analytics id and kind the scene gave it (an empty id for
/// a button that is not tracked).
/// </summary>
public class UIButtonEvent {
	public readonly string id;
	public readonly GA_ButtonType type;

	public UIButtonEvent(string id, GA_ButtonType type) {
		this.id = id;
		this.type = type;
	}
}
