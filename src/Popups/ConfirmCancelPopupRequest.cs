/*
 * Base request whose Result callback PopupManager passes to the created ConfirmCancelPopup through
 * AddCallback.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class ConfirmCancelPopupRequest
	{
		public System.Action<ConfirmCancelPopup.Result> callback;
		public ConfirmCancelPopupRequest(System.Action<ConfirmCancelPopup.Result> callback)
		{
			this.callback = callback;
		}
	}
}
