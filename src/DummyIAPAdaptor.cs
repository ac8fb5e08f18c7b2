/*
 * Stands in for a store that can't be used: nothing is available or owned, and initialization
 * finishes at once. Every purchase comes back as a failed transaction and every restore reports
 * false, all synchronously on the caller's stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DummyIAPAdaptor : IIapInterface
{
	/// <summary>
	/// Starts with an empty handler, so raising it needs no null check; nothing here raises it.
	/// </summary>
	public event Action<string> onProductPurchased = (a)=>{};

	public bool IsAvailable { get { return false; } }
	public bool IsInitializing { get { return false; } }

	public void Initialize(string[] products, Action callback = null)
	{
		if (callback!=null) callback();
	}

	public IEnumerable<string> GetAvailableProducts()
	{
		yield break;
	}

	public bool IsProductAvailable(string productIdentifier)
	{
		return false;
	}

	public bool IsPurchasedProduct(string productIdentifier)
	{
		return false;
	}

	public string GetPrice(string productIdentifier)
	{
		return "$0.00";
	}

	public void PurchaseProduct(string productIdentifier, bool consumable, Action<IAPTransaction> callback)
	{
		IAPTransaction transction = new IAPTransaction(productIdentifier);
		transction.state = IAPTransaction.State.FAIL;
		callback(transction);
	}

	public void RestorePurchases(Action<bool> callback)
	{
		callback(false);
	}
}
