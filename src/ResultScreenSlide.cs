/*
 * Base for result-screen slides. OnEnable hides each direct child, AnimateIn shows them and waits
 * for the in animation, and AnimateOut waits for the out animation and hides them. Display runs
 * the subclass's DoDisplay. SampleAnimationEnd and SampleDisplayEnd jump straight to the end of
 * the in animation and of the display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ResultScreenSlide : MonoBehaviour {

	// in out animations

	[SerializeField]
	protected UIAnimationPlayer inAnimation;

	[SerializeField]
	protected UIAnimationPlayer outAnimation;

	public abstract void InitializeSlide();

	// lifetime

	protected virtual void OnEnable() {
		foreach(Transform child in transform) {
			child.gameObject.SetActive(false);
		}
	}

	public Coroutine AnimateIn() {
		return StartCoroutine(DoAnimateIn());
	}

	public Coroutine AnimateOut() {
		return StartCoroutine (DoAnimateOut ());
	}

	public Coroutine Display() {
		return StartCoroutine (DoDisplay ());
	}

	protected virtual IEnumerator DoAnimateIn() {
		foreach(Transform child in transform) {
			child.gameObject.SetActive(true);
		}
		yield return inAnimation.Play();
	}

	protected virtual IEnumerator DoAnimateOut() {
		yield return outAnimation.Play();
		foreach(Transform child in transform) {
			child.gameObject.SetActive(false);
		}
	}

	protected virtual IEnumerator DoDisplay() {
		yield return null;
	}

	/// <summary>
	/// Shows the children in case AnimateIn never ran, then puts the in animation at its end state.
	/// </summary>
	public virtual void SampleAnimationEnd() {
		foreach(Transform child in transform) {
			child.gameObject.SetActive(true);
		}

		if(inAnimation != null) {
			inAnimation.StopAllCoroutines(); // for good measure
			inAnimation.SampleEnd();
		}
	}

	public virtual void SampleDisplayEnd() {
		// do nothing
	}
}
