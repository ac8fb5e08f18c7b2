/*
 * Confirm/cancel request carrying a reward product. PopupManager passes Reward to
 * WatchAdsRewardPopup.Initialize and the callback to AddCallback.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class WatchAdsRewardPopupRequest : ConfirmCancelPopupRequest
	{
		private Goods.Product product;
		public Goods.Product Reward
		{
			get;
			private set;
		}
		public WatchAdsRewardPopupRequest(Goods.Product reward, System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
			this.callback = callback;
			this.Reward = reward;
		}
	}
}
