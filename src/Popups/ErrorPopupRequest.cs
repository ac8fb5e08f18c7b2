/*
 * Info request with an error message and an optional title, both passed to ErrorPopup.Initialize.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class ErrorPopupRequest : InfoPopupRequest
	{
		public StringItem message;
		public StringItem title;
		public ErrorPopupRequest(StringItem message, StringItem title = null, System.Action callback = null) : base(callback)
		{
			this.message = message;
			this.title = title;
		}
	}
}
