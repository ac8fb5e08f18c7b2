using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pauses the game's sound while anyone asks it to, and resumes it when the last request is
/// released.
/// </summary>
public class AudioChannelManager : MonoBehaviour {

	private readonly HashSet<object> pauseRequests = new HashSet<object>();

	public void RequestPause(object requester) {
		pauseRequests.Add(requester);
		AudioListener.pause = true;
	}

	public void ReleasePauseRequest(object requester) {
		pauseRequests.Remove(requester);
		AudioListener.pause = pauseRequests.Count > 0;
	}
}
