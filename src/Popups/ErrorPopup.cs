using UnityEngine;

namespace Popups
{
	/// <summary>
	/// Tells of an error; without a title of its own it keeps the one it was made with.
	/// </summary>
	public class ErrorPopup : InfoPopup
	{
		[SerializeField]
		private UILabel messageLabel;

		[SerializeField]
		private UILabel titleLabel;

		public void Initialize(StringItem message, StringItem title)
		{
			messageLabel.text = message;
			if (title != null)
			{
				titleLabel.text = title;
			}
		}
	}
}
