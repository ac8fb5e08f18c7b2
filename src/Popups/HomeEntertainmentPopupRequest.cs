/*
 * Confirm/cancel request that PopupManager routes to its homeEntertainmentPopup prefab.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class HomeEntertainmentPopupRequest : ConfirmCancelPopupRequest
	{
		public HomeEntertainmentPopupRequest(System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
		}
	}
}
