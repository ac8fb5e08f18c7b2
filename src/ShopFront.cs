using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Goods;
using UnityEngine;

/// <summary>
/// The goods of one catalogue laid out as tiles, a tile for each shop item (a set of upgrades, or
/// a product). A purchase on one tile brings every tile up to date. Initialized once the tiles are
/// in place.
/// </summary>
public class ShopFront : MonoBehaviour
{
	[SerializeField]
	protected GameObject tilePrefab;

	[SerializeField]
	private string catalogue;

	[SerializeField]
	private UIGrid grid;

	private List<ShopTile> tiles = new List<ShopTile>();

	public bool Initialized { get; private set; }

	protected IEnumerator Start()
	{
		Catalogues catalogues = Hierarchy.GetComponentWithTag<Catalogues>("Catalogues");
		while (!catalogues.Finished)
		{
			yield return null;
		}
		PlayerData playerData = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
		foreach (IShopItem item in GetItems(catalogues.GetCatalogue(catalogue)))
		{
			GameObject tileObject = (GameObject)Instantiate(GetPrefab(item));
			tileObject.transform.parent = grid.transform;
			tileObject.transform.localScale = Vector3.one;
			ShopTile tile = tileObject.GetComponentInChildren<ShopTile>();
			tile.Initialize(item, playerData);
			tile.onBuy += OnBuy;
			tiles.Add(tile);
		}
		grid.Reposition();
		Initialized = true;
	}

	/// <summary>
	/// Each time the shop is shown, its tiles show what the wallet can afford now.
	/// </summary>
	private void OnEnable()
	{
		OnBuy(null);
	}

	/// <summary>
	/// Upgrades are sold a set a tile, the next upgrade of the set at a time.
	/// </summary>
	private IEnumerable<IShopItem> GetItems(Catalogue products)
	{
		if (products.Subject == Keys.SUBJECT_UPGRADES)
		{
			return UpgradeSet.SortIntoSets(products.Cast<Upgrade>()).Cast<IShopItem>();
		}
		return products.Cast<IShopItem>();
	}

	protected virtual GameObject GetPrefab(IShopItem item)
	{
		return tilePrefab;
	}

	private void OnBuy(IShopItem item)
	{
		foreach (ShopTile tile in tiles)
		{
			tile.UpdateTile();
		}
	}
}
