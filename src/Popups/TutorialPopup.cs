using UnityEngine;

namespace Popups
{
	/// <summary>
	/// A narrated message with the narrator's picture; closing it calls the requester back.
	/// </summary>
	public class TutorialPopup : InfoPopup
	{
		[SerializeField]
		private UILabel messageLabel;

		[SerializeField]
		private UITexture narratorTexture;

		public void Initialize(TutorialPopupRequest request)
		{
			messageLabel.text = request.data.message;
			narratorTexture.mainTexture = request.data.narratorIcon;
			onClose += request.callback;
		}
	}
}
