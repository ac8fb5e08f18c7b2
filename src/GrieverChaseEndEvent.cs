/// <summary>
/// Raised on the runner's local event system when a griever chase ends.
/// </summary>
public class GrieverChaseEndEvent {
}
