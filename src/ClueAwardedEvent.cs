/// <summary>
/// Sent when a clue the runner picked up is booked, so it can be paid out.
/// </summary>
public class ClueAwardedEvent {
	public Pickup.Type PickupType { get; private set; }

	public ClueAwardedEvent(Pickup.Type type) {
		PickupType = type;
	}
}
