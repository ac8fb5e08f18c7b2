/// <summary>
/// Raised on the runner's local event system when a griever chase begins.
/// </summary>
public class GrieverChaseBeginEvent {
	public readonly IGrieverChaseData chaseData;

	/// <summary>
	/// Carries the chase settings from the trigger that raised it.
	/// </summary>
	public GrieverChaseBeginEvent(IGrieverChaseData chaseData) {
		this.chaseData = chaseData;
	}
}
