/// <summary>
/// Anchor points for UI elements, listed row by row from top-left.
/// </summary>
public enum UIPivot {
	TopLeft, Top, TopRight, Left, Center, Right, Bottom, BottomRight,
}
