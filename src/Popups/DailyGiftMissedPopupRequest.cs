/*
 * Confirm/cancel request that PopupManager routes to its dailyGiftMissedPopup prefab.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class DailyGiftMissedPopupRequest : ConfirmCancelPopupRequest
	{
		public DailyGiftMissedPopupRequest(System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
		}
	}
}
