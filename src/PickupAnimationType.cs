/// <summary>
/// Which HUD counter a picked up item flies to.
/// </summary>
public enum PickupAnimationType {
	GoldCoin,
	SilverCoin,
	Gem,
	Clue,
	Boost,
}
