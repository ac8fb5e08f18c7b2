using UnityEngine;

/// <summary>
/// Music that a scene starts: it cross-fades in over the other pieces.
/// </summary>
public class PlayMusic : MonoBehaviour {

	[SerializeField]
	private AudioAsset music;

	[SerializeField]
	private float volume = 1f;

	[SerializeField]
	private float fadeDuration = 1f;

	public void Play() {
		Music.CrossFadeMusic(music, volume, fadeDuration);
	}
}
