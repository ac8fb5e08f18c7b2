/*
 * Crossfades the intro music in, and crossfades to null to fade it out.
 */
using UnityEngine;

public class CinematicMusic : MonoBehaviour
{
	public AudioAsset introMusic;
	
	public void StartMusic ()
	{
		Music.CrossFadeMusic(introMusic, 1f, 0.5f);
	}

	public void FadeOutMusic()
	{
		Music.CrossFadeMusic(null, 0, 2f);
	}
}
