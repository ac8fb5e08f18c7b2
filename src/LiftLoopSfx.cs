/*
 * Plays the lift loop on a child AudioPlayer, fading it up from silent; StopSFX fades it down and
 * relies on startSFX having set audioplayer.
 */
using UnityEngine;

public class LiftLoopSfx : MonoBehaviour 
{
	public AudioAsset liftLoopSFX;
	public AudioAsset liftStopSFX;
	private AudioPlayer audioplayer;
		
	public void startSFX()
	{
		audioplayer = GetComponentInChildren<AudioPlayer>();
		audioplayer.SetVolume(0f);
		audioplayer.PlayAsset(liftLoopSFX);
		audioplayer.FadeVolume(1f,3f);
	}
	
	public void StopSFX()
	{
		audioplayer.FadeVolume (0f,1f);
	}
}
