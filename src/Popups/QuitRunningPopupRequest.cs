/*
 * Confirm/cancel request that PopupManager routes to its quitRunningPopup prefab.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class QuitRunningPopupRequest : ConfirmCancelPopupRequest
	{
		public QuitRunningPopupRequest(System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
		}
	}
}
