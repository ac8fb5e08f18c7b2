/*
 * Request for a currency purchase popup, carrying the currency, the product and a localized title.
 * PopupManager sets Manager to itself before creating the popup.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class BuyCurrencyPopupRequest
	{
		/// <summary>
		/// Empty starting delegates let Complete, onCancel and onCanBuy be invoked without null
		/// checks when nobody has subscribed.
		/// </summary>
		public event System.Action onComplete = delegate
		{
		};
		public PopupManager Manager;
		public Goods.Product Product
		{
			get;
			private set;
		}
		public string Catalogue = "goodies";
		public WalletHelper.CurrencyTypes CurrencyType;
		public Localization.LocalizedStringItem LocalizationTitle
		{
			get;
			private set;
		}
		public System.Action<Goods.Product> onCancel = delegate(Goods.Product product)
		{
		};
		public System.Action<Goods.Product> onCanBuy = delegate(Goods.Product product)
		{
		};
		public BuyCurrencyPopupRequest(WalletHelper.CurrencyTypes currency, Goods.Product product, Localization.LocalizedStringItem localizationTitle)
		{
			this.CurrencyType = currency;
			this.LocalizationTitle = localizationTitle;
			this.Product = product;
		}
		public void Complete()
		{
			this.onComplete();
		}
	}
}
