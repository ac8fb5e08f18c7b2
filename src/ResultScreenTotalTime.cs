/*
 * Drives the result-screen slide that counts up the time left and the coin bonus earned from it.
 * InitializeSlide records the level's personal best before the result is known and starts counting
 * coin pickups. Setup works out whether this run was a first run, an improvement or a regression,
 * and shows the matching panels and colours. DoDisplay pays any personal-best gem bonus and then
 * animates the count. SampleDisplayEnd jumps straight to the final figures. Both paths end in
 * ClaimBonus, which passes the time bonus to TimeBonus at most once per enable.
 */
using UnityEngine;
using System.Collections;
using MazeRunner;
using Goods;
using System;

public class ResultScreenTotalTime : ResultScreenSlide
{
	/// <summary>
	/// Seconds of remaining time counted per real second; AnimateCalculation clamps the result to
	/// the min and max durations below.
	/// </summary>
	[SerializeField]
	private float secsPerSecond = 10;
	[SerializeField]
	private float minDuration = 1;
	[SerializeField]
	private float maxDuration = 2.5f;
	
	[SerializeField]
	FormattedTimeDisplay lblTimeLeftFirst;
	[SerializeField]
	FormattedTimeDisplay lblTimeLeftSubsequent;
	/// <summary>
	/// First runs and later runs use separate labels under different roots, so every time-left
	/// update goes to the one that Setup made visible.
	/// </summary>
	FormattedTimeDisplay lblTimeLeft {
		get {
			return resultState == PersonalBestTime.ResultState.FirstRun ? lblTimeLeftFirst : lblTimeLeftSubsequent;
		}
	}

	public int CoinsPickedUp { get; private set; }

	[SerializeField]
	FormattedTimeDisplay lblBestTime;
	[SerializeField]
	UILabel lblCoins;
	[SerializeField]
	UILabel lblGems;
	[SerializeField]
	AudioAsset coinCountAudio = null;
	
	[SerializeField]
	GameObject newRecord;
	[SerializeField]
	GameObject firstRunRoot;
	[SerializeField]
	GameObject subsequentRunRoot;
	[SerializeField]
	Color improvedColor;
	[SerializeField]
	Color regressedColor;
	[SerializeField]
	Color defaultColor;
	
	private bool bonusClaimed = false;
	private bool pbBonusClaimed = false;
	
	PersonalBestTime.ResultState resultState;

	TimeBonus _timeBonus;
	float personalBestAtStart;

	/// <summary>
	/// Looked up by tag on first use and then cached.
	/// </summary>
	TimeBonus timeBonus {
		get {
			return _timeBonus ?? (_timeBonus = Hierarchy.GetComponentWithTag<TimeBonus> ("TimeBonus"));
		}
	}
	
	public override void InitializeSlide()
	{
		GlobalEvents.Subscribe<RunnerCoinEvent>(OnPickup);

		lblCoins.text = GetCurrencyStringItem(0);
		lblGems.text = GetCurrencyStringItem(0);
		
		// Taken here, before the run's time can change the stored best, so Setup compares against
		// the old record and the slide shows it.
		personalBestAtStart = PersonalBestTime.GetPersonalBestForLevel(LevelSelection.currentLevel);
	}
	
	private void OnPickup(RunnerCoinEvent evt) {
		CoinsPickedUp ++;
	}

	private void OnDestroy() {
		GlobalEvents.Unsubscribe<RunnerCoinEvent> (OnPickup);
	}
	
	/// <summary>
	/// Setup runs before the flags are reset, so both bonuses can be paid again each time the slide
	/// is enabled.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		
		Setup();
		bonusClaimed = false;
		pbBonusClaimed = false;
	}
	
	protected override IEnumerator DoDisplay()
	{
		Setup();
		HandlePersonalBestBonus(resultState);
		
		yield return StartCoroutine(AnimateCalculation());
	}
	
	public override void SampleDisplayEnd()
	{
		base.SampleDisplayEnd();

		Setup();
		HandlePersonalBestBonus(resultState);

		lblCoins.text = GetCurrencyStringItem (timeBonus.BonusProduct.Benefit.GetCurrency ("coin"));
		
		lblTimeLeft.Display(timeBonus.TimeRemaining);
		
		ClaimBonus ();
	}

	private void Setup () {
		// Only recomputed while the game is still playing; otherwise the previous resultState is
		// kept.
		if (RunnerGame.GameState.IsPlaying) {
			resultState = PersonalBestTime.GetResultState(personalBestAtStart, timeBonus.TimeRemaining);
		}
		
		firstRunRoot.SetActive(resultState == PersonalBestTime.ResultState.FirstRun);
		subsequentRunRoot.SetActive(resultState != PersonalBestTime.ResultState.FirstRun);
		newRecord.SetActive(resultState == PersonalBestTime.ResultState.Improved);
		lblTimeLeft.Color = resultState == PersonalBestTime.ResultState.Improved 
			? improvedColor 
			: (resultState == PersonalBestTime.ResultState.Regressed 
				? regressedColor 
				: defaultColor);
		
		lblBestTime.Display(personalBestAtStart);
		// Starts at zero; AnimateCalculation or SampleDisplayEnd then writes the real value.
		lblTimeLeft.Display(0);
	}

	private void HandlePersonalBestBonus(PersonalBestTime.ResultState resultState)
	{
		// DoDisplay and SampleDisplayEnd both call this, and the flag stops the gem bonus from
		// being paid twice.
		if (pbBonusClaimed) return;
		
		if (resultState == PersonalBestTime.ResultState.Improved)
		{
			var level = LevelSelection.currentLevel;
			var timesBeat = PersonalBestTime.GetTimesPersonalBestWasBeatenForLevel(level);
			
			// The first-beat bonus applies only when the best has been beaten exactly once; every
			// later beat gets the consecutive amount.
			int pbBonus = (int)(timesBeat == 1 ? GameCore.PB_BEAT_BONUS_FIRST : GameCore.PB_BEAT_BONUS_CONSECUTIVE);
			
			WalletHelper.Wallet.Buy(new Product("beatPBBonus")
			{
				Identifier = "beatPBBonus",
				Benefit = { Currency = { { "gem", (float)pbBonus } } }
			}, (a,b) => { } );
			
			pbBonusClaimed = true;
		}
	}
	
	private IEnumerator AnimateCalculation()
	{
		lblCoins.text = GetCurrencyStringItem (0);
		lblTimeLeft.Display(0);
		
		var t = new Timer(0.5f, true);
		while (t) yield return null;
		
		// With TimeRemaining 30 and secsPerSecond 10 the count would take 3 s, clamped to 2.5;
		// with 5 it would take 0.5 s, raised to 1.
		var duration = Mathf.Clamp(timeBonus.TimeRemaining / secsPerSecond, minDuration, maxDuration);
		t = new Timer(duration, true);

		var timeSrc = 0f;
		var timeDst = timeBonus.TimeRemaining;
		var timeVal = timeSrc;

		var coinSrc =  0f;
		var coinDst = timeBonus.BonusProduct.Benefit.GetCurrency ("coin");
		var coinVal = coinSrc;
		
		var lastAudioTime = 0f;
		var minAudioInterval = 0.1f;

		while (t)
		{
			yield return new WaitForEndOfFrame();
			
			timeVal = Mathf.Lerp(timeSrc, timeDst, t.progress);
			coinVal = Mathf.Lerp(coinSrc, coinDst, t.progress);

			lblCoins.text = GetCurrencyStringItem (coinVal);
			lblTimeLeft.Display(timeVal);

			// Limits the tick sound to at most one play every 0.1 s, whatever the frame rate.
			if (Time.time - lastAudioTime > minAudioInterval) {
				AudioPlayer.Blast(coinCountAudio);
				lastAudioTime = Time.time;
			}
		}

		yield return new WaitForEndOfFrame();
		
		// Sets the exact targets after the loop, because the last lerp step may stop short of
		// progress 1.
		timeVal = timeDst;
		coinVal = coinDst;
		
		lblCoins.text = GetCurrencyStringItem (coinVal);
		lblTimeLeft.Display(timeVal);

		yield return new WaitForSeconds (0.5f);

		ClaimBonus ();
	}

	void ClaimBonus () {
		if (!bonusClaimed) {
			timeBonus.ClaimBonus();
			bonusClaimed = true;
		}
	}

	static StringItem GetCurrencyStringItem (float val) {
		// "n0" rounds to a whole number with group separators, so 1234.6 shows as 1,235 in a
		// culture that uses commas.
		return new UnlocalizedStringItem (val.ToString ("n0"), StringItem.Effect.NoEffect);
	}
	
}
