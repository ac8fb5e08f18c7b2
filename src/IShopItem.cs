/// <summary>
/// Anything a shop can show: products, goodies, upgrades and upgrade sets.
/// </summary>
public interface IShopItem {
}
