using Popups;
using UnityEngine;

/// <summary>
/// A narrated message that a screen shows once, through the tutorial popup.
/// </summary>
public class MessageHook : MonoBehaviour {

	[SerializeField]
	private NarratedMessage message;

	public bool WillDisplay() {
		return !message.HasBeenShown;
	}

	/// <summary>
	/// False, with onDone(false) at once, when the message was shown before; otherwise true, and
	/// onDone(true) when the popup closes.
	/// </summary>
	public bool TryDisplay(System.Action<bool> onDone) {
		if (!WillDisplay()) {
			onDone(false);
			return false;
		}
		message.SetAsShown();
		GlobalEvents.Invoke(new TutorialPopupRequest(message, () => onDone(true)));
		return true;
	}
}
