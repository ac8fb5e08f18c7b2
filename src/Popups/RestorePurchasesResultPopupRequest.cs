/*
 * Info request carrying the restore-purchases result and an optional close callback.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class RestorePurchasesResultPopupRequest : InfoPopupRequest
	{
		public bool Success
		{
			get;
			private set;
		}
		public RestorePurchasesResultPopupRequest(bool success, System.Action callback = null) : base(callback)
		{
			this.Success = success;
		}
	}
}
