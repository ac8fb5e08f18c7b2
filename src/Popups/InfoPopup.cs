using System;
using UnityEngine;

namespace Popups
{
	/// <summary>
	/// A popup that only tells something: its close button removes it and raises onClose.
	/// </summary>
	public class InfoPopup : BasePopup
	{
		[SerializeField]
		private UIButton closeButton;

		public event Action onClose = () => { };

		protected void Awake()
		{
			closeButton.onClick += Close;
		}

		private void Close()
		{
			closeButton.RequestDisable(this);
			Remove();
			onClose();
		}
	}
}
