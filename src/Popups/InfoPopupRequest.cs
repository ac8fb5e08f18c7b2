/*
 * Base request that holds one parameterless callback for info popups.
 */
using System;
using UnityEngine;
namespace Popups
{
	public class InfoPopupRequest
	{
		public System.Action callback;
		public InfoPopupRequest(System.Action callback)
		{
			this.callback = callback;
		}
	}
}
