/// <summary>
/// The colour a switch sets its triggered obstacles to.
/// </summary>
public enum TriggerState {
	neutral,
	green,
	red,
}
