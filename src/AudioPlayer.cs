using System.Collections;
using UnityEngine;

/// <summary>
/// Plays one sound at a time at a volume that can fade. Sound output is silent: how loud it would
/// play is the player's state.
/// </summary>
public class AudioPlayer : MonoBehaviour {

	private static AudioPlayer blaster;

	private Coroutine fade;

	public float volume { get; private set; }

	/// <summary>
	/// Plays a one-shot sound on the shared effects player, silent while the sound is off.
	/// </summary>
	public static void Blast(AudioAsset sfx) {
		if (blaster == null) {
			blaster = new GameObject("AudioPlayer.Blast").AddComponent<AudioPlayer>();
		}
		blaster.SetVolume(Options.Manager.Get<Options.AudioMode>().Value == Options.AudioMode.Mode.On ? 1f : 0f);
		blaster.PlayAsset(sfx);
	}

	/// <summary>
	/// Plays a one-shot sound at a place in the world.
	/// </summary>
	public static void Blast(AudioAsset sfx, Vector3 position) {
		Blast(sfx);
		blaster.transform.position = position;
	}

	public void PlayAsset(AudioAsset sound) {
	}

	public void Stop() {
	}

	public void SetVolume(float value) {
		if (fade != null) {
			StopCoroutine(fade);
		}
		volume = value;
	}

	public void FadeVolume(float target, float duration) {
		SetVolume(volume);
		fade = StartCoroutine(Fade(target, duration));
	}

	private IEnumerator Fade(float target, float duration) {
		float start = volume;
		Timer t = new Timer(duration, true);
		while (t) {
			volume = Mathf.Lerp(start, target, t.progress);
			yield return null;
		}
		volume = target;
	}
}
