/*
 * Fades a localized logo texture's color between black and white in a coroutine. The texture is
 * hidden in Awake, shown when either fade starts, and hidden again once the fade-out finishes.
 */
using System.Collections;
using UnityEngine;

public class MR_Logo_Intro : MonoBehaviour 
{
	public UILocalizedTexture UITexture;
	
	private float fadeValue;
	private float fadeInSpeed = 0.8f;
	private float fadeOutSpeed = 0.6f;
	private Color lerpedColor;

	void Awake()
	{
		UITexture.gameObject.SetActive(false);
	}
	
	public void LogoFadeIn()
	{
		UITexture.gameObject.SetActive(true);	
		StartCoroutine (FadeIn());
	}
	
	public void LogoFadeOut()
	{
		UITexture.gameObject.SetActive(true);	
		StartCoroutine (FadeOut());		
	}
	
	IEnumerator FadeIn ()
	{
		float t = 0f;
		while (t < 1)
		{
			lerpedColor = Color.Lerp(Color.black, Color.white, t);
			UITexture.color = lerpedColor;
			// t grows by deltaTime times speed, so the fade-in lasts about 1/0.8 = 1.25 s and the
			// fade-out about 1/0.6, roughly 1.67 s.
			t += Time.deltaTime * fadeInSpeed;
			yield return new WaitForEndOfFrame(); 		
		}
	}
	
	IEnumerator FadeOut ()
	{
		float t = 0f;
		while (t < 1)
		{
			lerpedColor = Color.Lerp(Color.white, Color.black, t);
			UITexture.color = lerpedColor;
			t += Time.deltaTime * fadeOutSpeed;
			yield return new WaitForEndOfFrame(); 		
		}
		UITexture.gameObject.SetActive(false);
	}
}
