/*
 * Animates the player's progress bar and tier labels from the values held at InitializeSlide to
 * the present progress. The onProgression handler appends each tier reached after InitializeSlide
 * to tiersToDisplay. DisplayProgress walks that list in order, playing the unlock sound and glow
 * before each tier after the first. SampleDisplayEnd applies the same list without animation, so
 * the last tier wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultScreenProgress : ResultScreenSlide {

	[SerializeField]
	private ScaledProgressBar progressBar = null;

	[SerializeField]
	private UISprite glowSprite = null;

	[SerializeField]
	private UILabel lblLevelCurrent = null;

	[SerializeField]
	private UILabel lblLevelNext = null;

	[SerializeField]
	private AudioAsset unlockAsset = null;

	private PlayerData playerData;
	private PlayerData PlayerData {
		get { if (playerData == null)
					playerData = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
				return playerData; }
	}

	private Progression.Tier tierAtStart;
	private float xpAtStart;
	private List<Progression.Tier> tiersToDisplay = new List<Progression.Tier>();

	public override void InitializeSlide() {
		xpAtStart = GetPlayerXP();
		tierAtStart = GetPlayerLevel();

		glowSprite.alpha = 0f;

		float localProgress = Progression.ProgressionAPI.GetLocalProgress(tierAtStart,xpAtStart);
		progressBar.Force(localProgress);

		// Labels are 1-based: tier index 0 shows "1" and "2".
		int currentIndex = Progression.ProgressionAPI.GetIndex(tierAtStart) + 1;
		int nextIndex = currentIndex + 1;
		lblLevelCurrent.text = new UnlocalizedStringItem(currentIndex.ToString());
		lblLevelNext.text = new UnlocalizedStringItem(nextIndex.ToString());

		tiersToDisplay.Add(tierAtStart);
		// The event is reached through the type, so OnDestroy must remove this handler, or the
		// event keeps a reference to the destroyed slide.
		Progression.ProgressionAPI.onProgression += OnPlayerReachedTier;
	}

	private void OnDestroy() {
		Progression.ProgressionAPI.onProgression -= OnPlayerReachedTier;
	}

	private void OnPlayerReachedTier(Progression.Tier tier) {
		tiersToDisplay.Add(tier);
	}

	protected override IEnumerator DoDisplay() {
		yield return StartCoroutine(DisplayProgress());
	}

	private IEnumerator DisplayProgress() {

		float displayXP = xpAtStart;
		float currentPlayerXP = GetPlayerXP();
		// Each tier gets 0.2 s still, then a 1 s eased fill; tiers after the first also wait for
		// the 1.5 s glow. With the start tier and one reached tier, that is 1.2 + 1.5 + 1.2
		// seconds plus the final 2-second wait.
		for(int i = 0; i < tiersToDisplay.Count; i++) {

			if(i > 0) {
				AudioPlayer.Blast(unlockAsset);
				// Started by name so SampleDisplayEnd can stop it with StopCoroutine("Glowify").
				yield return StartCoroutine("Glowify");
			}

			Progression.Tier tier = tiersToDisplay[i];
			int currentIndex = Progression.ProgressionAPI.GetIndex(tier) + 1;
			int nextIndex = currentIndex + 1;
			lblLevelCurrent.text = new UnlocalizedStringItem(currentIndex.ToString());
			lblLevelNext.text = new UnlocalizedStringItem(nextIndex.ToString());

			float startProgress = Progression.ProgressionAPI.GetLocalProgress(tier,displayXP);
			float endProgress = Progression.ProgressionAPI.GetLocalProgress(tier,currentPlayerXP);

			progressBar.Force(startProgress);

			Timer t = new Timer(0.2f,true);
			while(t) {
				yield return null;
			}

			t = new Timer(1f,true);
			while(t) {
				float frac = EasingFunction.easeOut.Ease(t.progress);
				displayXP = Mathf.Lerp(startProgress,endProgress,frac);
				progressBar.Force(displayXP);
				yield return null;
			}

			displayXP = endProgress; // reached player xp
			progressBar.Force(displayXP);
			yield return null;
		}

		yield return new WaitForSeconds(2f);
	}

	/// <summary>
	/// Fades the glow in over 0.5 s, holds it 0.5 s and fades it out over 0.5 s, ending at alpha 0.
	/// </summary>
	private IEnumerator Glowify() {
		glowSprite.alpha = 0f;
		Timer t = new Timer(0.5f,true);
		while(t) {
			glowSprite.alpha = t.progress;
			yield return null;
		}
		glowSprite.alpha = 1f;

		t = new Timer(0.5f,true);
		while(t) {
			yield return null;
		}

		t = new Timer(0.5f,true);
		while(t) {
			glowSprite.alpha = 1f - t.progress;
			yield return null;
		}
		glowSprite.alpha = 0f;
		yield return null;
	}

	public override void SampleDisplayEnd() {
		base.SampleDisplayEnd();
		StopCoroutine("Glowify");
		glowSprite.alpha = 0f;
		float currentXP = GetPlayerXP();
		// Each pass overwrites the labels and bar, so only the last tier in the list stays
		// visible.
		for(int i = 0; i < tiersToDisplay.Count; i++) {
			Progression.Tier tier = tiersToDisplay[i];
			int currentIndex = Progression.ProgressionAPI.GetIndex(tier) + 1;
			int nextIndex = currentIndex + 1;
			lblLevelCurrent.text = new UnlocalizedStringItem(currentIndex.ToString());
			lblLevelNext.text = new UnlocalizedStringItem(nextIndex.ToString());

			float localProgress = Progression.ProgressionAPI.GetLocalProgress(tier,currentXP);
			progressBar.Force(localProgress);
		}
	}

	private float GetPlayerXP() {
		return Progression.ProgressionAPI.CurrentProgress;
	}

	private Progression.Tier GetPlayerLevel() {
		return Progression.ProgressionAPI.CurrentTier;
	}
}
