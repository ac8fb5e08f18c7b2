/*
 * Confirm/cancel request carrying the area to unlock. PopupManager gives the area to the popup's
 * UnlockArea and the callback to AddCallback.
 */
using System;
using UnityEngine;

namespace Popups
{
	public class UnlockNextAreaPopupRequest : ConfirmCancelPopupRequest
	{
		private MazeRunner.Area area;

		public MazeRunner.Area Area
		{
			get
			{
				return this.area;
			}
			private set
			{
				this.area = value;
			}
		}

		public UnlockNextAreaPopupRequest(MazeRunner.Area area, System.Action<ConfirmCancelPopup.Result> callback) : base(callback)
		{
			this.area = area;
		}
	}
}
