/*
 * Base class for popups that fade their UIPanel in when enabled and fade it out before destroying
 * themselves. Enabling deactivates every direct child, requests dimming keyed on this popup and
 * starts a 0.3-second fade-in. The fade sets the start alpha, reactivates the children and blends
 * the panel alpha. Starting a fade stops the one before it, and disabling releases the dim.
 */
using System.Collections;
using UnityEngine;

namespace Popups
{
	public abstract class BasePopup : MonoBehaviour
	{
		protected UIPanel Panel
		{
			get
			{
				return panel ?? 
					(panel = GetComponent<UIPanel>());
			}
		}
		private UIPanel panel;

		private IEnumerator fadeRoutine;

		protected virtual void OnEnable()
		{
			// Fade reactivates these children during the same StartCoroutine call, after setting
			// the panel alpha to its start value, so they are shown again at alpha 0.
			foreach (Transform t in transform)
			{
				t.gameObject.SetActive(false);
			}
		

			DimmingApi.RequestDim(this, Panel, false);

            FadeIn(0.3f);
		}

		protected virtual void OnDisable()
		{
			DimmingApi.ReleaseDim(this);
		}

		public void Remove()
		{
			// The GameObject is destroyed only after the 0.3-second fade-out finishes.
			StartCoroutine(RemoveAfterFadeOutOf());
		}

		private IEnumerator RemoveAfterFadeOutOf()
		{
			yield return FadeOut(0.3f);

			Destroy(gameObject);
		}

		protected Coroutine FadeIn(float duration = 0.3f)
		{
			return StartFade(0f, 1f, duration);
		}

		protected Coroutine FadeOut(float duration = 0.3f)
		{
			return StartFade(1f, 0f, duration);
		}

		private Coroutine StartFade(float startAlpha, float targetAlpha, float duration)
		{
			// Stops the previous fade so two routines never fight over Panel.alpha; a fade-out
			// started mid fade-in still jumps to alpha 1 first.
			if (fadeRoutine != null)
			{
				StopCoroutine(fadeRoutine);
			}
			fadeRoutine = Fade(startAlpha, targetAlpha, duration);
			return StartCoroutine(fadeRoutine);
		}

		private IEnumerator Fade(float startAlpha = 0, float targetAlpha = 1, float duration = 0.3f)
		{
		    Panel.alpha = startAlpha;

			foreach (Transform t in transform)
			{
				t.gameObject.SetActive(true);
			}

			Timer timer = new Timer(duration, true);
			while (timer)
			{
                Panel.alpha = Mathf.Lerp(startAlpha, targetAlpha, timer.progress);
				yield return null;
			}

            // Sets the exact target, since the last frame's progress may stop short of 1.
            Panel.alpha = targetAlpha;
		}
	}
}
