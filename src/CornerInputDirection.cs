/// <summary>
/// The swipe that takes a side path at a corner.
/// </summary>
public enum CornerInputDirection {
	Left,
	Right,
}
