/*
 * Confirm/cancel request that PopupManager routes to its claimDailyRewardPopup prefab.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class ClaimDailyRewardPopupRequest : ConfirmCancelPopupRequest
	{
		public ClaimDailyRewardPopupRequest(System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
		}
	}
}
