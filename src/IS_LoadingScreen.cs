/*
 * Runs the loading screen. On activation it starts rotating hints, fades in, preloads a scene
 * through the tagged SceneLoader, holds for a minimum time, fades out the spinner, holds again and
 * fades out before sending "Next". Because the two waits are fixed, the screen stays up for about
 * twice waitDuration plus the fades, even when preloading finishes at once.
 */
using System.Collections;
using UnityEngine;

public class IS_LoadingScreen : GUIInterfaceScreen
{
	private SceneLoader loader;
	
	[SerializeField]
	private UIWidget spinnerWidget;
	
	[SerializeField]
    private LoadingScreenHints hints;
	[SerializeField]
	private float waitDuration = 2.0f;
	
	protected override void Awake ()
	{
		loader = Hierarchy.GetComponentWithTag<SceneLoader>();
		base.Awake();
	}
	
	protected override void Activate ()
	{
		// Forces the fader fully opaque right away, so the screen starts covered and
		// WaitAndContinue can fade it in.
		NGUIFader.FadeAlpha(1, 0, true);
		base.Activate ();
		
		StartCoroutine(WaitAndContinue());
	}
	
	private IEnumerator WaitAndContinue()
	{
		// The first wait starts timing here, before preloading, so preload time counts toward it:
		// with waitDuration 2 and a 1.5 second preload, only about 0.5 seconds more is spent in
		// the loop below.
		Timer wait = new Timer(waitDuration, true);
		
		hints.StartShow();
		
		yield return NGUIFader.FadeAlpha(0, 0.35f, true);
		yield return loader.PreloadScene();

		while (wait) {
			yield return null;
		}
		yield return StartCoroutine(FadeoutSpinner());
		// The second wait is timed from scratch, so it always adds a full waitDuration after the
		// spinner has faded.
		wait = new Timer(waitDuration, true);
		while (wait) {
			yield return null;
		}
		yield return NGUIFader.FadeAlpha(1, 0.35f, true);
		SendEvent("Next");
	}
	
	private IEnumerator FadeoutSpinner()
	{
		// Over 0.15 seconds the spinner alpha falls as 1 minus progress, and it is then set to
		// exactly 0 in case the last frame stopped short.
		Timer t = new Timer(0.15f, true);
		while (t) {
			spinnerWidget.alpha = 1f - t.progress;
			yield return null;
		}
		spinnerWidget.alpha = 0f;
	}
}
