/*
 * Drives a row of clue slices and a count label. ForceDisplayValue shows a value at once, with
 * each shown slice at its animation's end. AnimateFromTo shows the start value, then lights one
 * slice per new clue, with a sound and a label update for each. Both first stop any running count,
 * so a later call replaces an earlier one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultScreenCluesDisplay : MonoBehaviour {

	private LevelSelection levelSelection;

	private LevelSelection LevelSelection {
		get { if (levelSelection == null)
					levelSelection = Hierarchy.GetComponentWithTag<LevelSelection>("LevelInitialization");
				return levelSelection; }
	}

	[SerializeField]
	private AudioAsset clueCountIn;

	[SerializeField]
	private AudioAsset clueCountBoom;

	[SerializeField]
	private AudioAsset clueCountComplete;

	[SerializeField]
	private UIAnimationPlayer clueCompleteAnimation;

	[SerializeField]
	private List<GameObject> clueSlices = new List<GameObject>();

	[SerializeField]
	private UILabel clueCountLabel;

	[SerializeField]
	private float animationBoomTime = 0.15f;

	/// <summary>
	/// Bundles both values because StartCoroutine by name passes a single argument.
	/// </summary>
	private struct AnimateInput {
		private int startValue;

		public int StartValue {
			get { return startValue; }
		}

		private int targetValue;

		public int TargetValue {
			get { return targetValue; }
		}

		public AnimateInput(int start, int target) {
			startValue = start;
			targetValue = target;
		}
	}

	/// <summary>
	/// The label stays hidden until SetCluesLabel sets its alpha back to 1.
	/// </summary>
	private void OnEnable() {
		clueCountLabel.alpha = 0.0f;
	}

	public void ForceDisplayValue(int targetValue) {
		SetCluesLabel(targetValue, clueSlices.Count);
		ForceResetAll();
		// Lights at most clueSlices.Count slices; a value above that only shows in the label.
		for(int i = 0; i < targetValue && i < clueSlices.Count; i++) {
			GameObject slice = clueSlices[i];
			slice.SetActive(true);
			UIAnimationPlayer anim = slice.GetComponentInChildren<UIAnimationPlayer>(true);
			anim.StopAllCoroutines();
			anim.SampleEnd();
		}
	}

	private void SetCluesLabel(int numerator, int denominator) {
		clueCountLabel.SetParameter("VALUE", new UnlocalizedStringItem(numerator.ToString()));
		clueCountLabel.alpha = 1f; // make it visible every time
	}

	private void ForceResetAll() {
		// This stops AnimateClues only because AnimateFromTo starts it by name; a coroutine
		// started from an IEnumerator is not stopped by a name.
		StopCoroutine("AnimateClues");
		foreach(GameObject go in clueSlices) {
			go.SetActive(false);
			UIAnimationPlayer anim = go.GetComponentInChildren<UIAnimationPlayer>(true);
			anim.StopAllCoroutines();
		}
	}

	public UnityEngine.Coroutine AnimateFromTo(int startValue, int targetValue) {
		ForceResetAll();
		ForceDisplayValue(startValue);
		return StartCoroutine("AnimateClues",new ResultScreenCluesDisplay.AnimateInput(startValue,targetValue));
	}

	/// <summary>
	/// Example with 7 slices, start 5 and target 7: after 0.5 seconds, slices 5 and 6 light in
	/// turn, each taking animationBoomTime plus 0.5 seconds. The label goes to 6, then 7, and the
	/// completion sound and animation follow. A target of 8 counts to 8 in the label but skips
	/// completion, which needs the target to equal the slice count exactly. A target at or below
	/// the start does nothing after the first wait.
	/// </summary>
	private IEnumerator AnimateClues(AnimateInput input) {
		int cluesAtStart = input.StartValue;
		int cluesThisSession = input.TargetValue - input.StartValue;
		yield return new WaitForSeconds(0.5f);

		if (cluesThisSession > 0) {
						int displayVal = cluesAtStart;
						for (int i = 0; i < cluesThisSession; i++) {

								displayVal++;

								int index = cluesAtStart + i;
								// Clues beyond the last slice are counted in the label but have no
								// slice to animate and add no delay.
								if (index >= clueSlices.Count) {
								SetCluesLabel (displayVal, clueSlices.Count);
								continue;
							}

								GameObject go = clueSlices [index];
								go.SetActive (true);

								UIAnimationPlayer anim = go.GetComponentInChildren<UIAnimationPlayer>(true);
								anim.Play();


								yield return new WaitForSeconds (animationBoomTime);

								AudioPlayer.Blast (clueCountBoom);

								SetCluesLabel (displayVal, clueSlices.Count);

								yield return new WaitForSeconds (0.5f);
						}
				
						if (input.TargetValue == clueSlices.Count) {
								AudioPlayer.Blast (clueCountComplete);
								yield return clueCompleteAnimation.Play ();
						}
				}
	}
}
