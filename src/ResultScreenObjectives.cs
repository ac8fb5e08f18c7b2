/*
 * Shows how many clue pickups the level has recorded, animating the meter from the count saved at
 * InitializeSlide to the count read when the display runs. The "clues found" label is hidden on
 * enable and made visible again only by SampleDisplayEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultScreenObjectives : ResultScreenSlide {

	[SerializeField]
	private ResultScreenCluesDisplay clueDisplay = null;

	private int cluesAtStart = 0;

	private LevelSelection levelSelection;

	private LevelSelection LevelSelection {
		get { if (levelSelection == null)
					levelSelection = Hierarchy.GetComponentWithTag<LevelSelection>("LevelInitialization");
				return levelSelection; }
	}

	[SerializeField]
	private UILabel lblCluesFound;

	/// <summary>
	/// The snapshot must be taken before the run adds pickups, or the animation would start at the
	/// final count.
	/// </summary>
	public override void InitializeSlide() {
		if (LevelSelection.currentLevelData != null) {
			cluesAtStart = LevelSelection.currentLevelData.GetNumberOfObjectsPickedup<PickupClue>();
		}
	}

	protected override void OnEnable () {
		base.OnEnable();
		lblCluesFound.alpha = 0f;
		Debug.Log("ForceDisplayValue: " + cluesAtStart);
		clueDisplay.ForceDisplayValue(cluesAtStart);
		SetCluesLabel(cluesAtStart);
		return;
	}

	private void SetCluesLabel(int numberOfClues) {
		Localization.LocalizedStringItem localized = new Localization.LocalizedStringItem("runner","success_clues_found");
		localized.SetParameter("VALUE", new UnlocalizedStringItem(numberOfClues.ToString()));
		lblCluesFound.text = localized;
	}

		protected override IEnumerator DoDisplay() {
		// As in InitializeSlide, without level data the count stays where it started.
		int cluesAtFinish = LevelSelection.currentLevelData != null ? LevelSelection.currentLevelData.GetNumberOfObjectsPickedup<PickupClue>() : cluesAtStart;
		yield return clueDisplay.AnimateFromTo(cluesAtStart,cluesAtFinish);
		yield return new WaitForSeconds(0.5f);
	}

	public override void SampleDisplayEnd() {
		base.SampleDisplayEnd();
		// Same fallback as DoDisplay; this also reveals the label that OnEnable hid.
		int cluesAtFinish = LevelSelection.currentLevelData != null ? LevelSelection.currentLevelData.GetNumberOfObjectsPickedup<PickupClue>() : cluesAtStart;
		SetCluesLabel(cluesAtFinish);
		lblCluesFound.alpha = 1f;
		clueDisplay.ForceDisplayValue(cluesAtFinish);
	}

}
