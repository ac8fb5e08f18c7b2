using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button: a tap on it (the OnClick message) raises onClick, unless some requester has disabled
/// it. It stays disabled until every requester has released it.
/// </summary>
public class UIButton : MonoBehaviour {

	public event Action onClick = () => { };

	/// <summary>
	/// Raised with the new state when the first requester disables the button or the last one
	/// releases it.
	/// </summary>
	public event Action<bool> onEnabledChanged = (enabled) => { };

	/// <summary>
	/// What analytics hears of a tap: the id (none for an untracked button) and its kind.
	/// </summary>
	[SerializeField] private string analyticsId;
	[SerializeField] private GA_ButtonType analyticsType;

	private readonly HashSet<object> disablers = new HashSet<object>();

	public void RequestDisable(object requester) {
		if (disablers.Add(requester) && disablers.Count == 1) {
			onEnabledChanged(false);
		}
	}

	public void ReleaseDisable(object requester) {
		if (disablers.Remove(requester) && disablers.Count == 0) {
			onEnabledChanged(true);
		}
	}

	/// <summary>
	/// Sent by the engine when the button is tapped.
	/// </summary>
	private void OnClick() {
		if (disablers.Count == 0) {
			GlobalEvents.Invoke(new UIButtonEvent(analyticsId, analyticsType));
			onClick();
		}
	}
}
