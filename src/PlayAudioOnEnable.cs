/*
 * Plays the serialized audio asset through the serialized player while enabled and stops that
 * player on disable.
 */
using UnityEngine;

public class PlayAudioOnEnable : MonoBehaviour 
{
	[SerializeField]
	private AudioPlayer audioPlayer;

	[SerializeField]
	private AudioAsset audioAsset;
	
	private void OnEnable()
	{
		audioPlayer.PlayAsset(audioAsset);
	}
	
	private void OnDisable()
	{
		audioPlayer.Stop();
	}
}
