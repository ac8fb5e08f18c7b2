using System;
using UnityEngine;

namespace Popups
{
	/// <summary>
	/// Offers the goods that bring the currency a product lacks. Closing it cancels the purchase;
	/// once a purchase here lets the wallet pay for the product, the requester is told it can buy.
	/// Either way the request is completed.
	/// </summary>
	public class BuyCurrencyPopup : BasePopup
	{
		[SerializeField]
		private UILabel titleLabel;

		[SerializeField]
		private UIButton closeButton;

		private BuyCurrencyPopupRequest request;

		/// <summary>
		/// Sent by the popup manager as it makes the popup.
		/// </summary>
		private void OnShowPopup(BuyCurrencyPopupRequest request)
		{
			this.request = request;
			titleLabel.text = request.LocalizationTitle;
			closeButton.onClick += Cancel;
			GlobalEvents.Subscribe<Goods.TransactionEvent>(OnTransaction);
		}

		private void OnTransaction(Goods.TransactionEvent evt)
		{
			if (WalletHelper.Wallet.CanBuy(request.Product))
			{
				Close(request.onCanBuy);
			}
		}

		private void Cancel()
		{
			Close(request.onCancel);
		}

		private void Close(Action<Goods.Product> answer)
		{
			GlobalEvents.Unsubscribe<Goods.TransactionEvent>(OnTransaction);
			closeButton.RequestDisable(this);
			Remove();
			answer(request.Product);
			request.Complete();
		}
	}
}
