/*
 * Simulates a store for editor play. Initialize keeps the product list that the availability
 * checks search. Non-consumable purchases go into an in-memory set that IsPurchasedProduct reads.
 * Each purchase callback arrives as SUCCESS after a short random delay run as a coroutine.
 * Restoring empties the set, so owned items are forgotten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EditorIAPAdaptor : IIapInterface
{
	public event Action<string> onProductPurchased = (a)=>{};

	public bool IsAvailable { get { return !IsInitializing; } }
	public bool IsInitializing { get { return false; } }

	private string[] productIds = new string[0];
	private HashSet<string> purchases = new HashSet<string>();

	public void Initialize(string[] productIds, Action callback = null)
	{
		this.productIds = productIds;
		if (callback!=null) callback();
	}

	public IEnumerable<string> GetAvailableProducts()
	{
		return productIds;
	}

	public bool IsProductAvailable(string productIdentifier)
	{
		return productIds.Contains(productIdentifier);
	}

	public bool IsPurchasedProduct(string productIdentifier)
	{
		return purchases.Contains(productIdentifier);
	}

	public string GetPrice(string productIdentifier)
	{
		return "$0.00";
	}

	public void PurchaseProduct(string productIdentifier, bool consumable, Action<IAPTransaction> callback = null)
	{
		if (!consumable)
		{
			// Recorded before the delayed callback, so the product already reads as purchased
			// while the callback is pending; consumables are never recorded.
			purchases.Add(productIdentifier);
		}
		var transaction = new IAPTransaction(productIdentifier);
		Coroutines.Run(FakeCallback(transaction, callback));
	}

	IEnumerator FakeCallback(IAPTransaction transaction, Action<IAPTransaction> callback)
	{
		// Waits between 0.1 and 0.2 seconds, yielding one frame at a time until the timer tests
		// false.
		float duration = UnityEngine.Random.Range(0.1f, 0.2f);
		var t = new Timer(duration, true);
		while (t) yield return null;
		transaction.state = IAPTransaction.State.SUCCESS;
		if (callback != null) callback(transaction);
	}

	public void RestorePurchases(Action<bool> callback = null)
	{
		purchases.Clear();
		if (callback != null) callback(true);
	}
}
