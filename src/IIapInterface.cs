using System;

/// <summary>
/// A store that sells the game's goodies for real money.
/// </summary>
public interface IIapInterface {

	bool IsAvailable { get; }

	void Initialize(string[] products, Action callback = null);

	bool IsPurchasedProduct(string productIdentifier);

	string GetPrice(string productIdentifier);

	void PurchaseProduct(string productIdentifier, bool consumable, Action<IAPTransaction> callback);
}
