using System;
using UnityEngine;

namespace Popups
{
	/// <summary>
	/// A yes/no popup: its confirm and cancel buttons answer the requester once, with the choice
	/// and the popup, which the requester removes.
	/// </summary>
	public class ConfirmCancelPopup : BasePopup
	{
		public class Result
		{
			public ConfirmCancelPopup popup;
			public bool result;
		}

		[SerializeField]
		private UIButton confirmButton;

		/// <summary>
		/// A popup that only informs has no cancel button.
		/// </summary>
		[SerializeField]
		private UIButton cancelButton;

		private event Action<Result> onResult = (result) => { };

		public void AddCallback(Action<Result> callback)
		{
			onResult += callback;
		}

		protected void Awake()
		{
			confirmButton.onClick += () => Answer(true);
			if (cancelButton != null)
			{
				cancelButton.onClick += () => Answer(false);
			}
		}

		/// <summary>
		/// Both buttons are disabled first, so a second tap during the fade-out answers nothing.
		/// </summary>
		private void Answer(bool result)
		{
			confirmButton.RequestDisable(this);
			if (cancelButton != null)
			{
				cancelButton.RequestDisable(this);
			}
			onResult(new Result { popup = this, result = result });
		}
	}
}
