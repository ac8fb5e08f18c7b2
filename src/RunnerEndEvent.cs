/// <summary>
/// Sent when a run ends, with how it ended.
/// </summary>
public class RunnerEndEvent {

	public enum RESULT {
		WIN,
		LOSE,
		QUIT,
	}

	public readonly RESULT result;

	/// <summary>
	/// The flag is given by both senders as false and read by nobody.
	/// </summary>
	public RunnerEndEvent(RESULT result, bool flag) {
		this.result = result;
	}
}
