using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's music, which goes on across scenes: each piece plays on its own player, so pieces
/// cross-fade into one another.
/// </summary>
public class Music : MonoBehaviour {

	private static Music instance;

	private readonly Dictionary<AudioAsset, AudioPlayer> players = new Dictionary<AudioAsset, AudioPlayer>();

	private static Music Instance {
		get {
			if (instance == null) {
				instance = new GameObject("Music").AddComponent<Music>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	/// <summary>
	/// Fades the piece in to the volume and every other piece out, over the duration; a null piece
	/// fades all music out.
	/// </summary>
	public static void CrossFadeMusic(AudioAsset asset, float volume, float duration) {
		foreach (KeyValuePair<AudioAsset, AudioPlayer> p in Instance.players) {
			if (p.Key != asset) {
				p.Value.FadeVolume(0f, duration);
			}
		}
		if (asset != null) {
			FadeAsset(asset, volume, duration);
		}
	}

	/// <summary>
	/// Fades one piece to the volume, starting it silent if it is not playing; while the sound is off,
	/// it stays silent.
	/// </summary>
	public static void FadeAsset(AudioAsset asset, float volume, float duration) {
		AudioPlayer player;
		if (!Instance.players.TryGetValue(asset, out player)) {
			player = new GameObject(asset.name).AddComponent<AudioPlayer>();
			player.transform.parent = Instance.transform;
			player.SetVolume(0f);
			player.PlayAsset(asset);
			Instance.players[asset] = player;
		}
		player.FadeVolume(Options.Manager.Get<Options.AudioMode>().Value == Options.AudioMode.Mode.On ? volume : 0f, duration);
	}

	public static void FadeOutAll(float duration) {
		CrossFadeMusic(null, 0f, duration);
	}
}
