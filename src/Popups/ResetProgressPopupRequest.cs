/*
 * Confirm/cancel request that PopupManager routes to its progressResetPopup prefab.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class ResetProgressPopupRequest : ConfirmCancelPopupRequest
	{
		public ResetProgressPopupRequest(System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
		}
	}
}
