/*
 * Draws a full-screen black quad with GL at the end of each frame, stepping its alpha over 1.3 s
 * for a fade in or out. FadeOut removes this component when it is done, and FadeOutandExit first
 * sends GotoNextScene to the given object.
 */
using UnityEngine;
using System.Collections;

// this is a very class just for adding a fade to the cinematics. something better would defintely be needed for a larger game
public class ScrnFade : MonoBehaviour
{
	void DrawQuad(float aAlpha)
	{
		Material lMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		lMaterial.color = new Color(0.0f, 0.0f, 0.0f, aAlpha);
			
		lMaterial.SetPass(0);
 
		GL.PushMatrix();
		// LoadOrtho maps 0 to 1 onto the screen, so vertices from (0,0) to (1,1) cover the whole
		// view.
		GL.LoadOrtho();
 
		GL.Begin(GL.QUADS);		    
		GL.Color( Color.black );
		GL.Vertex3(0, 0, -1);
		GL.Vertex3(0, 1, -1);
		GL.Vertex3(1, 1, -1);
		GL.Vertex3(1, 0, -1);
		GL.End();
 
		GL.PopMatrix();
		Destroy(lMaterial);
	}
	
	IEnumerator FadeIn(float FadeInTime)
	{
		float t = 1.0f;
		while (t > 0) 
		{
			// Waiting for end of frame means the quad is drawn after the scene has rendered; at 60
			// fps, 1.3 s takes about 78 frames.
			yield return new WaitForEndOfFrame();
			t = Mathf.Clamp01(t - Time.deltaTime / FadeInTime);
			DrawQuad(t);
		}
	}
	
	IEnumerator FadeOut(float FadeOutTime)
	{
		float t = 0.0f;
		while (t < 1.0f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Clamp01(t + Time.deltaTime / FadeOutTime);
			DrawQuad(t);
		}
		
		Destroy(this);
		
	}
	IEnumerator FadeOutAndExit(float FadeOutTime, GameObject callbackObj)
	{
		float t = 0.0f;
		while (t < 1.0f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Clamp01(t + Time.deltaTime / FadeOutTime);
			DrawQuad(t);
		}
		
		// The callback object needs a GotoNextScene method, as CinematicEvents has; under the
		// default options a missing receiver is reported.
		callbackObj.SendMessage("GotoNextScene");
		
		
		Destroy(this);
		
	}
	public void FadeIn()
	{
		StartCoroutine(FadeIn(1.3f));
	}
	
	public void FadeOut()
	{
		StartCoroutine(FadeOut(1.3f));
	}
	
	public void FadeOutandExit(GameObject callbackObj)
	{
		StartCoroutine(FadeOutAndExit(1.3f, callbackObj));
	}

}
