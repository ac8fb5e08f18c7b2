/*
 * Confirm/cancel request that PopupManager routes to its noV4VCAvailablePopup prefab.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class NoV4VCAvailablePopupRequest : ConfirmCancelPopupRequest
	{
		public NoV4VCAvailablePopupRequest(System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
		}
	}
}
