using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Goods;
using UnityEngine;

/// <summary>
/// The store in use and the goodies sold through it, keyed by their store identifiers. Outside the
/// editor the store is the dummy one, which sells nothing.
/// </summary>
public static class IapWrapper {

	public static event Action onStoreInitialized = () => { };

	private static IIapInterface store;
	private static bool initialized;

	public static IIapInterface Store {
		get {
			if (store == null) {
				store = Application.isEditor ? (IIapInterface)new EditorIAPAdaptor() : new DummyIAPAdaptor();
			}
			return store;
		}
	}

	public static Dictionary<string, Goody> Products { get; private set; }

	/// <summary>
	/// The identifier of the platform the game is built for, the one the store knows.
	/// </summary>
	public static string GetStoreIdentifier(Goody goody) {
		return goody.StoreIdentifierAndroid;
	}

	public static bool IsConsumable(string storeIdentifier) {
		Goody goody;
		return Products.TryGetValue(storeIdentifier, out goody) && goody.Consumable;
	}

	/// <summary>
	/// Waits for the catalogues, hands the goodies to the store and waits until it has started.
	/// </summary>
	public static IEnumerator WaitForInit() {
		if (initialized) {
			yield break;
		}
		var catalogues = Hierarchy.GetComponentWithTag<Catalogues>("Catalogues");
		while (!catalogues.Finished) {
			yield return null;
		}
		Products = new Dictionary<string, Goody>();
		foreach (Product product in catalogues.GetCatalogue(Keys.SUBJECT_GOODIES)) {
			Products[GetStoreIdentifier((Goody)product)] = (Goody)product;
		}
		bool started = false;
		Store.Initialize(Products.Keys.ToArray(), () => started = true);
		while (!started) {
			yield return null;
		}
		initialized = true;
		onStoreInitialized();
	}
}
