/// <summary>
/// A shopping popup is shown.
/// </summary>
public class ShoppingPopupAppearedEvent {
}

/// <summary>
/// A shopping popup is gone.
/// </summary>
public class ShoppingPopupRemovedEvent {
}
