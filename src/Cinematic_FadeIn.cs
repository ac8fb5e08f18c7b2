/*
 * Fades the text object's material _TintColor alpha in or out over a set time while keeping RGB at
 * mid grey. FadeIn, FadeOut and FadeOutSlow each stop this component's running coroutines first,
 * so a new fade replaces an unfinished one instead of competing with it.
 */
using System.Collections;
using UnityEngine;

public class Cinematic_FadeIn : MonoBehaviour
{
    public GameObject text;

    void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(4f, true));
    }
    
    void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(2f, false));
    }
    void FadeOutSlow()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(4f, false));
    }
    
    /// <summary>
    /// fadeIn true raises the tint alpha from 0 to 1. false lowers it from 1 to 0. At 4 s and 60
    /// fps each frame moves alpha by about 0.004.
    /// </summary>
    IEnumerator Fade(float FadeTime, bool fadeIn)
    {
        // Activated first so the fade shows even if the object started inactive.
        text.SetActive(true);

        if (fadeIn == false)
        {
            float t = 1.0f;
            while (t > 0)
            {
                text.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, t));
                yield return new WaitForEndOfFrame();
                t = Mathf.Clamp01(t - Time.deltaTime / FadeTime);
            }
        }
        else
        {
            float t = 0.0f;
            while (t < 1.0f)
            {
                text.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, t));
                yield return new WaitForEndOfFrame();
                t = Mathf.Clamp01(t + Time.deltaTime / FadeTime);
            }
        }
        // The loop exits without writing its clamped end value, so the exact final alpha is set
        // here.
        text.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, fadeIn ? 1f : 0f));
        yield return null;
    }
}
