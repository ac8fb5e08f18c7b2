/*
 * Starts black, fades in, holds for waitDuration seconds, fades out and loads the next scene in
 * build order.
 */
using System.Collections;
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	[SerializeField]
	private float waitDuration = 2.5f;
	
	protected void Start ()
	{
		NGUIFader.FadeAlpha(1, 0, true);
		StartCoroutine(WaitAndContinue());
	}
	
	private IEnumerator WaitAndContinue()
	{
		yield return NGUIFader.FadeAlpha(0, 0.35f, true);

		yield return new WaitForSeconds(waitDuration);
		
		yield return NGUIFader.FadeAlpha(1, 0.35f, true);

		// Uses the next build index, so this scene must not be the last one in the build settings.
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
