/*
 * Request for a shopping popup of one product type. The callback receives the created popup and
 * must not be null.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class ShoppingPopupRequest
	{
		public ShoppingPopup.ProductType productType
		{
			get;
			private set;
		}
		public System.Action<ShoppingPopup> callback;
		public ShoppingPopupRequest(ShoppingPopup.ProductType productType, System.Action<ShoppingPopup> callback)
		{
			this.productType = productType;
			this.callback = callback;
		}
	}
}
