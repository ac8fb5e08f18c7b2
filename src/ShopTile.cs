using System;
using Goods;
using UnityEngine;

/// <summary>
/// A shop tile for a set of upgrades: it shows the next upgrade of the set and its price, and its
/// button buys it from the player's wallet. A purchase is saved by the wallet and told to the shop
/// front (onBuy).
/// </summary>
public class ShopTile : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel priceLabel;

	[SerializeField]
	private UIButton upgradeButton;

	/// <summary>
	/// Shown in the price label once the whole set is bought.
	/// </summary>
	[SerializeField]
	private SerializedString maxedText;

	public event Action<IShopItem> onBuy = (item) => { };

	private UpgradeSet upgrades;
	private PlayerData playerData;

	/// <summary>
	/// The first upgrade of the set whose requirements the wallet meets: the next level, or null
	/// when every level is bought.
	/// </summary>
	private Upgrade NextUpgrade
	{
		get
		{
			foreach (Upgrade upgrade in upgrades)
			{
				if (playerData.Wallet.MeetsRequirements(upgrade.Cost))
				{
					return upgrade;
				}
			}
			return null;
		}
	}

	public virtual void Initialize(IShopItem item, PlayerData playerData)
	{
		upgrades = (UpgradeSet)item;
		this.playerData = playerData;
		upgradeButton.onClick += OnUpgradeButton;
		UpdateTile();
	}

	public virtual void UpdateTile()
	{
		Upgrade next = NextUpgrade;
		Upgrade shown = next ?? upgrades.LastOrDefault();
		nameLabel.text = new Localization.LocalizedStringItem(shown.NameSheet, shown.NameKey);
		if (next == null)
		{
			priceLabel.text = maxedText;
		}
		else
		{
			priceLabel.text = new UnlocalizedStringItem(next.Cost.Currency[WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Coin]].ToString());
		}
		if (next != null && playerData.Wallet.CanAfford(next.Cost))
		{
			upgradeButton.ReleaseDisable(this);
		}
		else
		{
			upgradeButton.RequestDisable(this);
		}
	}

	private void OnUpgradeButton()
	{
		Upgrade next = NextUpgrade;
		if (next != null && playerData.Wallet.Buy(next))
		{
			OnBuyButton(next);
		}
	}

	protected void OnBuyButton(IShopItem item)
	{
		onBuy(item);
	}
}
