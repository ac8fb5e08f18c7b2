/*
 * Switch payload: the new TriggerState plus a time compared against each obstacle's player time
 * distance.
 */
using MazeRunner;

public class SwitchTriggeredEvent {
	public readonly TriggerState state;
	public readonly float time;
	
	public SwitchTriggeredEvent(TriggerState state, float time) {
		this.state = state;
		this.time = time;
	}
}
