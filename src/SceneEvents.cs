/*
 * Helpers for a cinematic scene object: PlaySFX blasts an audio asset, StartAnimation restarts a
 * named clip, and StopElevator turns off a child IntroCamShake.
 */
using UnityEngine;

public class SceneEvents : MonoBehaviour
{
	public void PlaySFX(AudioAsset sfx)
	{
		AudioPlayer.Blast(sfx);
	}
	
	public void StartAnimation(string name)
	{
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play(name);
	}
	
	public UILabel UILabel;
	
	public void StopElevator()
	{
		gameObject.GetComponentInChildren<IntroCamShake>().isShaking = false;
	}
}
