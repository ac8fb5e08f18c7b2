using System.Collections;
using UnityEngine;

/// <summary>
/// A short scripted scene played by its animation. With stashCamera the game's camera rig is put
/// aside while it plays, so the cutscene's own animation places the camera, and comes back after.
/// </summary>
public class GenericCutscene : MonoBehaviour {

	[SerializeField] private Animation animation;
	[SerializeField] private CameraController cameraController;

	public bool IsPlaying {
		get { return animation.isPlaying; }
	}

	public void Play(bool stashCamera = false) {
		animation.Rewind();
		animation.Play();
		if (stashCamera) {
			StopAllCoroutines();
			StartCoroutine(StashCamera());
		}
	}

	public void Stop() {
		animation.Stop();
	}

	private IEnumerator StashCamera() {
		cameraController.enabled = false;
		while (IsPlaying) {
			yield return null;
		}
		cameraController.enabled = true;
	}
}
