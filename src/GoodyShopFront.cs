/*
 * Goody shop front that gives the runner pack and the bag of goodies their own tile prefabs and
 * uses the base tilePrefab for every other item. It can also filter a goody list down to products
 * that have a translated name, a translated description and an image.
 */
using UnityEngine;
using MazeRunner;
using Goods;
using System.Collections.Generic;

public class GoodyShopFront : ShopFront 
{
	[SerializeField]
	protected GameObject runnerPackTilePrefab;

	[SerializeField]
	protected GameObject goodybagTilePrefab;

	protected override GameObject GetPrefab(IShopItem item) {
		if (item is Product) {
			if ((item as Product).Identifier == "goody_runnerpack") {
				return runnerPackTilePrefab;
			}
			if ((item as Product).Identifier == "goody_bagofgoodies") {
				return goodybagTilePrefab;
			}
		}

		return tilePrefab;
	}

	/// <summary>
	/// Items that are not Product are dropped. The kept items stay in their original order.
	/// </summary>
	List<IShopItem> RemoveUnknownItems (List<IShopItem> goodies)
	{
		List<IShopItem> filteredGoodies = new List<IShopItem>();

		foreach(IShopItem item in goodies)
		{
			Product product = item as Product;
			if(product == null){
				continue;
			}

			bool localizationResult = Localization.HasTranslation(product.NameSheet, product.Identifier);
			bool descriptionResult = Localization.HasTranslation(product.DescriptionSheet, product.Description);
			bool imageResult = product.Image != null;

			if(localizationResult && descriptionResult &&imageResult){
				filteredGoodies.Add(item);
			}
		}
		return filteredGoodies;
	}
}
