/// <summary>
/// Sent when an area is unlocked, with the area's name.
/// </summary>
public class AreaUnlockedEvent {
	public readonly string area;

	public AreaUnlockedEvent(string area) {
		this.area = area;
	}
}
