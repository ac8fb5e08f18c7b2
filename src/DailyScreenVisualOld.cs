/*
 * Drives the daily-gift screen: a row of day entries with each day's reward, the total collected
 * so far, a countdown to the next reward and the claim animations. Start waits for level
 * initialization, finds the DailyGiftManager and sums the currency of days up to progressionNumber
 * into currentPrize. It then calls SetEntries to style each day as past, today or future,
 * sometimes one day back first and then forward so the highlight appears to move. ClaimPrize plays
 * a glow for every collected day and then the grand-prize sequence or the coin and gem glows, and
 * only afterward calls ClaimCurrentReward. Update refreshes the countdown each frame once dgm is
 * set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyScreenVisualOld : MonoBehaviour {
	#region Classes
	[System.Serializable]
	public class DayEntry {
        public GameObject entryPrefab = null;

		[HideInInspector] public GameObject normal = null;
		[HideInInspector] public GameObject done = null;
		[HideInInspector] public GameObject done_glow = null;
		[HideInInspector] public GameObject selected = null;
		[HideInInspector] public GameObject selected_glow = null;
		[HideInInspector] public GameObject currencyIcon = null;
		[HideInInspector] public GameObject currencyLabel = null;
		[HideInInspector] public GameObject dayLabel = null;

		// special treatment for the present!
		[HideInInspector] public bool isBigReward = false;
		[HideInInspector] public GameObject present = null;
		[HideInInspector] public GameObject present_selected = null;
		[HideInInspector] public GameObject presentLabel = null;
    }
    #endregion

	#region Inspector
	[SerializeField] private List<DayEntry> entries = null;

	[SerializeField] private Color hlColor = Color.white;
	[SerializeField] private UIFont hlFont = null;

	[SerializeField] private UILabel timeRemaining = null;

	[SerializeField] private Color color_yesterday = Color.white;
	[SerializeField] private Color color_tomorrow = Color.white;
	[SerializeField] private Color color_later = Color.white;

	[SerializeField] private UIGrid entryGrid = null;

	// Separate UI for the grand prize day -- labels
	[SerializeField] private UILabel labelTotalCoins = null;
	[SerializeField] private UILabel labelTotalGems = null;
	[SerializeField] private UILabel labelTotalCoins_GrandPrize = null;
	[SerializeField] private UILabel labelTotalGems_GrandPrize = null;

	// More UI toggles for the Grand Prize
	[SerializeField] private GameObject elements_normal = null;
	[SerializeField] private GameObject elements_grandPrize = null;

	/// <summary>
	/// Product holding the summed currency of days 0 through today, built in Start and read by
	/// ShowMode and the grand-prize sequence.
	/// </summary>
	Goods.Product currentPrize = null;

	// AUDIO!!!
	[SerializeField] private AudioAsset sound_coin = null;
	[SerializeField] private AudioAsset sound_gem = null;
	[SerializeField] private AudioAsset redemptionSound = null;

	private AudioPlayer _audioPlayer;
	private AudioPlayer audioPlayer {
		get {
			if (_audioPlayer == null) {
				_audioPlayer = gameObject.AddComponent<AudioPlayer>();
			}
			return _audioPlayer;
		}
	}

	private DailyGiftManager dgm;

	/// <summary>
	/// Selected object of the entry styled as today in the latest SetEntries call; null when no day
	/// was today.
	/// </summary>
	private GameObject lastHilightBar;

	[SerializeField] private UIAnimationPlayer glow_coins = null;
	[SerializeField] private UIAnimationPlayer glow_gems = null;

	[SerializeField] private GameObject GrandPrizeCongratulationsBar = null;
	[SerializeField] private GameObject GrandPrizeDescription = null;
	[SerializeField] private GameObject GrandPrizeTotalCounter = null;

	/// <summary>
	/// Instances created from the entries' prefabs, kept by index so repeated SetEntries calls
	/// reuse them instead of instantiating again.
	/// </summary>
	private List<GameObject> visuals = new List<GameObject>();
	#endregion

	/// <summary>
	/// pnum is the index styled as today. Lower indices are done and higher ones are upcoming; any
	/// negative pnum styles every day as upcoming. useTodayTextOffset moves the "today" text to the
	/// day after pnum. dontHideSelected names a selected object to leave active so an animation on
	/// it keeps playing.
	/// </summary>
	private void SetEntries (int pnum, bool useTodayTextOffset, GameObject dontHideSelected = null) {
		lastHilightBar = null;

		// Initialize the visual representations of the data
		for (int i = 0; i < entries.Count; i++) {
			GameObject prefab = null;
			if (visuals.Count > i) {
				prefab = visuals[i];
			} else {
				prefab = Instantiate(entries[i].entryPrefab) as GameObject;
				visuals.Add(prefab);
			}
			// Parenting under the grid lets Reposition at the end lay the entries out.
			prefab.transform.parent = entryGrid.transform;
			prefab.transform.localScale = Vector3.one;
			DailyScreenEntry ui = prefab.GetComponentInChildren<DailyScreenEntry>();
			ui.transform.localScale = Vector3.one;
			ui.transform.position = Vector2.zero;
			ui.name = "entry_" + i;

			DayEntry e = entries[i];
			e.normal = ui.normal;
			e.done = ui.done;
			e.done_glow = ui.done_glow;
			e.selected = ui.selected;
			e.selected_glow = ui.selected_glow;
			e.currencyIcon = ui.currencyIcon;
			e.currencyLabel = ui.currencyLabel;
			e.dayLabel = ui.dayLabel;
			e.present = ui.present;
			e.present_selected = ui.present_selected;
			e.presentLabel = ui.presentLabel;
			if (e.present_selected != null) {
				e.present_selected.SetActive(false);
			}

			var prize = dgm.Get(i);
			entries[i].normal.SetActive(false);
			entries[i].done.SetActive(false);
			// Leaves the given highlight visible so its backward animation from Start is not cut
			// off.
			if (dontHideSelected != entries[i].selected) {
				entries[i].selected.SetActive(false);
			}
			UILabel cl = entries[i].currencyLabel.GetComponent<UILabel>();
			UISprite ci = entries[i].currencyIcon.GetComponent<UISprite>();
			UILabel dl = entries[i].dayLabel.GetComponent<UILabel>();
			UISprite presentSprite = null;
			
			dl.text = new Localization.LocalizedStringItem("runner", "daily_day", StringItem.Effect.NoEffect);
			dl.SetParameter("VALUE", new UnlocalizedStringItem((i + 1).ToString(), StringItem.Effect.NoEffect));

			if (entries[i].isBigReward) {
				// Big Reward Setup!
				presentSprite = entries[i].present.GetComponent<UISprite>();
				cl.gameObject.SetActive(false);
				ci.gameObject.SetActive(false);
				entries[i].present.transform.localScale = Vector3.one * 0.8f;
			} else {
				// Not a big reward Setup
				foreach (DictionaryEntry entry in prize.Benefit.Currency) {
					ci.spriteName = (string)entry.Key == WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Coin]
							? "icon_coin"
							: (string)entry.Key == WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Gem]
							? "icon_gem"
							: "Icon_Clue_Small"
						;
					cl.text = new UnlocalizedStringItem(entry.Value.ToString(), StringItem.Effect.NoEffect);
				}
			}

			// Common setup; a reused visual first takes back its prefab's font, which only today changes
			cl.font = e.entryPrefab.GetComponentInChildren<DailyScreenEntry>().currencyLabel.GetComponent<UILabel>().font;
			// Example with pnum 2: days 0 and 1 are done, day 2 is today, day 3 gets
			// color_tomorrow and days 4 and later get color_later. With pnum -1, day 0 gets
			// color_tomorrow; with -2, no day does, since i - pnum is then at least 2.
			if (pnum > i) {
				// yesterday
				entries[i].done.SetActive(true);
				dl.color = color_yesterday;
				cl.color = Color.white;
			} else if (pnum < i || pnum < 0) {
				// tomorrow
				Color c = (i - pnum == 1 ? color_tomorrow : color_later);
				dl.color = c;
				cl.color = c;
				entries[i].normal.SetActive(true);
				if (entries[i].isBigReward) {
					entries[i].presentLabel.GetComponent<UILabel>().color = c;
				}
			} else if (pnum >= 0) {
				// today
				cl.color = hlColor;
				cl.font = hlFont;
				dl.color = color_yesterday;
				entries[i].selected.SetActive(true);
				lastHilightBar = entries[i].selected;
				if (entries[i].isBigReward) {
					presentSprite.color = Color.white;
					entries[i].present.transform.localScale = Vector3.one;
					if (entries[i].present_selected != null) {
						entries[i].present_selected.SetActive(true);
						UIAnimationPlayer ap = entries[i].present_selected.GetComponentInChildren<UIAnimationPlayer>();
						ap.Play(true);
					}
				}
			}

			// Today label setup
			if ((pnum == i && !useTodayTextOffset) || (pnum == (i - 1) && useTodayTextOffset)) {
				if (!useTodayTextOffset) {
					UIAnimationPlayer ap = entries[i].selected.GetComponentInChildren<UIAnimationPlayer>();
					ap.SetPlayDirection(UIAnimationPlayer.PlayDirection.Forward);
					ap.Play(true);
				}
				dl.text = new Localization.LocalizedStringItem("runner", "daily_today", StringItem.Effect.NoEffect);
			}
		}
		entryGrid.Reposition();
	}

	protected IEnumerator Start () {
		// Yields until LevelInitialization is ready, so dgm and the entries are only touched
		// afterward.
		yield return Hierarchy.GetComponentWithTag<LevelInitialization>("LevelInitialization").WaitUntilReady();

		GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.DAILY_GIFT));

		// Show our "you've missed the window" popup if that's our case
		if (DailyGiftManager.NeedToShowFailure) {
			this.HandlePopup();
		}

		// Get the DGM -- this is all fast, so we don't need to worry about transactions
		// in progress -- nothing will have changed at this point.
		dgm = Hierarchy.GetComponentWithTag<DailyGiftManager>("Dailies");
		int pnum = dgm.progressionNumber;
		
		// Compute what we've collected in total as a reward.
		this.currentPrize = new Goods.Product("daily");
		// Sums days 0 through pnum; for example, day rewards of 100, 200 and 300 coins with pnum 2
		// give a coin total of 600. Values are unboxed as float, so each stored currency value
		// must be a boxed float or the cast throws InvalidCastException.
		for (int i = 0 ; i < entries.Count ; ++i) {
			var product = dgm.Get(i);
			if (pnum >= i) {
				var pcurrency = currentPrize.Benefit.Currency;
				foreach (DictionaryEntry entry in product.Benefit.Currency) {
					var key = entry.Key.ToString();
					var value = (float)entry.Value;
					if (!pcurrency.ContainsKey(key)) {
						pcurrency.Add(key, value);
					} else {
						pcurrency[key] = (float)pcurrency[key] + value;
					}
				}
			}
		}

		// Shows the totals right away; it is called again once the entries are set.
		this.ShowMode();

		// Left or right?
		if (!Hierarchy.GetComponentWithTag<DailyGiftManager>("Dailies").hasReward)  {
			// Non-transition
			SetEntries(-2, false);
		} else if (DailyGiftManager.NeedToShowTransition) {
			// Styles the entries one day back, waits 1.2 s, plays the old highlight backward,
			// waits 0.05 s, then styles the real day while keeping the old highlight active so its
			// animation finishes.
			SetEntries(pnum - 1, true);
			GameObject lhb = this.lastHilightBar;

			// Stall for the setup to be visible before starting the animation
			var t = new Timer(1.2f, true);
			while (t) {
				yield return null;
			}
			if (lhb != null) {
				UIAnimationPlayer ap = lhb.GetComponentInChildren<UIAnimationPlayer>();
				ap.SetPlayDirection(UIAnimationPlayer.PlayDirection.Backward);
				ap.Play(true);

				// Stall for some time after starting the animation -- this is to prevent
				//  the refactor from killing the animation.
				t = new Timer(0.05f, true);
				while (t) {
					yield return null;
				}
			}

			SetEntries(pnum, false, lhb);
		} else {
			// Non-transition
			SetEntries(pnum, false);
		}
		this.ShowMode();
	}

	private void HandlePopup() {
		// Clears the failure flag when the popup reports back, so it is not shown again, and then
		// removes the popup.
		var request = new Popups.DailyGiftMissedPopupRequest((result) => {
			DailyGiftManager.NeedToShowFailure = false;
			result.popup.Remove();
		});
		GlobalEvents.Invoke<Popups.DailyGiftMissedPopupRequest>(request);
	}
	
	private bool IsTimeForGrandPrize {
		get {
			// Grand-prize mode is the day with index 6, which is the seventh entry.
			return dgm != null && dgm.progressionNumber == 6;
		}
	}
	
	private void ShowMode () {
		// A stored float is unboxed and then truncated, so 1234.9 shows as 1234; a currency that
		// is not present shows 0.
		var totalCoins = currentPrize.Benefit.Currency.Contains("coin") ? (int)(float)currentPrize.Benefit.Currency["coin"] : 0;
		var totalGems = currentPrize.Benefit.Currency.Contains("gem") ? (int)(float)currentPrize.Benefit.Currency["gem"] : 0;
		UILabel coinsLabel = null;
		UILabel gemsLabel = null;
		
		// Grand-prize mode hides the timer and the normal elements; the other branch leaves their
		// active state as it was.
		elements_grandPrize.SetActive(IsTimeForGrandPrize);
		if (IsTimeForGrandPrize) {
			this.timeRemaining.gameObject.SetActive(false);
			elements_normal.SetActive(false);
			coinsLabel = labelTotalCoins_GrandPrize;
			gemsLabel = labelTotalGems_GrandPrize;
		} else {
			coinsLabel = labelTotalCoins;
			gemsLabel = labelTotalGems;
		}

		coinsLabel.text = new UnlocalizedStringItem(totalCoins.ToString(), StringItem.Effect.NoEffect);
		gemsLabel.text = new UnlocalizedStringItem(totalGems.ToString(), StringItem.Effect.NoEffect);
	}

	public void ClaimPrize () {
		// Does nothing when there is no reward to claim.
		if (dgm.hasReward) {
			StartCoroutine(ClaimPrizeImpl());
		}
	}

	/// <summary>
	/// Waits 1 s before starting the animations; the existing comment ties this wait to
	/// TransactionManager.
	/// </summary>
	private IEnumerator ClaimPrizeImpl() {
		// This needs to wait until TransactionManager is done with its ITranscationListener magic.
		yield return new WaitForSeconds(1f);

		int pnum = dgm.progressionNumber;
		// Goes through days 0 to pnum inclusive. Earlier days glow with done_glow and today with
		// selected_glow; each day plays the redemption sound and yields on Play's return value
		// before the next day.
		for (int i = 0 ; i <= pnum ; ++i) {
			DayEntry entry = entries[i];
			GameObject glowie = (i < pnum ? entry.done_glow : entry.selected_glow);
			UIAnimationPlayer glowSprite = glowie.GetComponentInChildren<UIAnimationPlayer>();
			this.PlaySound(redemptionSound);
			yield return glowSprite.Play(true);
		}

		if (IsTimeForGrandPrize) {
			yield return StartCoroutine("AnimateHorribleGrandPrizeScreen");
		} else {
			glow_coins.Play(true);
			yield return new WaitForSeconds(0.2f);
			yield return glow_gems.Play(true);
		}

		// The reward is claimed only after every animation has been yielded through.
		dgm.ClaimCurrentReward();
	}

	/// <summary>
	/// Counts up the grand prize in three stages: the earlier days' total (overall total minus
	/// today's prize), today's prize alone, then the overall total. Each stage plays AnimationIn,
	/// holds for 1 s and plays AnimationOut; the last stage stays and adds the glows. For example,
	/// a total of 700 coins with a prize of 300 shows 400, then 300, then 700.
	/// </summary>
	private IEnumerator AnimateHorribleGrandPrizeScreen () {
		this.elements_grandPrize.SetActive(true);
		
		// Hides all three parts first, so they appear one at a time below.
		GrandPrizeDescription.SetActive(false);
		GrandPrizeCongratulationsBar.SetActive(false);
		GrandPrizeTotalCounter.SetActive(false);

		GrandPrizeCongratulationsBar.SetActive(true);
		yield return GrandPrizeCongratulationsBar.GetComponent<UIAnimationPlayer>().Play(true);
		
		GrandPrizeDescription.SetActive(true);
		yield return GrandPrizeDescription.GetComponent<UIAnimationPlayer>().Play(true);
		
		GrandPrizeTotalCounter.SetActive(true);
		var counter = GrandPrizeTotalCounter.GetComponentInChildren<DailyScreenGrandPrizeTotalCounter>();
		counter.CoinsGlowAnimation.gameObject.SetActive(false);
		counter.GemsGlowAnimation.gameObject.SetActive(false);
		
		var gpDaily = dgm.Get(dgm.progressionNumber);
		
		var gpCoins = gpDaily.Benefit.GetCurrency("coin");
		var gpGems = gpDaily.Benefit.GetCurrency("gem");
		
		var totalCoins = currentPrize.Benefit.GetCurrency("coin");
		var totalGems = currentPrize.Benefit.GetCurrency("gem");

		var prevCoins = totalCoins - gpCoins;
		var prevGems = totalGems - gpGems;

		// First stage
		counter.CoinsCounter.text = new UnlocalizedStringItem(prevCoins.ToString("n0"), StringItem.Effect.NoEffect);
		counter.GemsCounter.text = new UnlocalizedStringItem(prevGems.ToString("n0"), StringItem.Effect.NoEffect);
		
		var previousDaysText = new Localization.LocalizedStringItem("runner", "daily_grand_prize_previous_days_label", StringItem.Effect.NoEffect);
		// The earlier-days range is fixed to days 1 through 6, matching the grand prize on index
		// 6.
		previousDaysText.SetParameter("FIRST", new UnlocalizedStringItem("1", StringItem.Effect.NoEffect));
		previousDaysText.SetParameter("LAST", new UnlocalizedStringItem("6", StringItem.Effect.NoEffect));
		counter.KeyLabel.text = previousDaysText;
		AudioPlayer.Blast(counter.SubCountSound);
		yield return counter.AnimationIn.Play(true);

		yield return new WaitForSeconds(1f);
		yield return counter.AnimationOut.Play(true);

		// Second stage (reset labels and counters
		yield return null;
		counter.CoinsCounter.text = new UnlocalizedStringItem(gpCoins.ToString("n0"), StringItem.Effect.NoEffect);
		counter.GemsCounter.text = new UnlocalizedStringItem(gpGems.ToString("n0"), StringItem.Effect.NoEffect);
		counter.KeyLabel.text = new Localization.LocalizedStringItem("runner", "daily_today", StringItem.Effect.NoEffect);
		yield return null;

		AudioPlayer.Blast(counter.SubCountSound);
		yield return counter.AnimationIn.Play(true);
		
		yield return new WaitForSeconds(1f);
		yield return counter.AnimationOut.Play(true);
		yield return null;
		
		// Third and final stage, where we stay for a while
		counter.CoinsCounter.text = new UnlocalizedStringItem(totalCoins.ToString("n0"), StringItem.Effect.NoEffect);
		counter.GemsCounter.text = new UnlocalizedStringItem(totalGems.ToString("n0"), StringItem.Effect.NoEffect);
		counter.KeyLabel.text = new Localization.LocalizedStringItem("runner", "daily_gift", StringItem.Effect.NoEffect);
		yield return null;
		AudioPlayer.Blast(counter.TotalCountSound);
		yield return counter.AnimationIn.Play(true);
		counter.CoinsGlowAnimation.gameObject.SetActive(true);
		counter.GemsGlowAnimation.gameObject.SetActive(true);
		counter.CoinsGlowAnimation.Play(true);
		// Add a teensy delay to give the illusion that gems are a split second later than coins
		yield return new WaitForSeconds(0.2f);
		counter.GemsGlowAnimation.Play(true);

		yield return new WaitForSeconds(2f);
	}
	
	/// <summary>
	/// Counts a label from current to target in scaled time, capped at 100 per second unless that
	/// takes longer than 0.5 s. For example, a change of 200 would take 2 s, so the speed is raised
	/// to 400 per second and the count ends in 0.5 s.
	/// </summary>
	private IEnumerator DoAnimateToTarget (UILabel label, float current, float target, AudioAsset asset) {
		float maxDelta = 100;
		float maxDuration = 0.5f;

		var delta = Mathf.Abs(target - current);
		var duration = delta / maxDelta;
		
		var minAudioInterval = 0.1f;
		
		if (duration > maxDuration) {
			maxDelta = delta / maxDuration;
		}

		float lastAudioTime = 0;
		
		while (!Mathf.Approximately(current, target)) {
			if (Time.time - lastAudioTime > minAudioInterval) {
				PlaySound(asset);
				lastAudioTime = Time.time;
			}
			current = Mathf.MoveTowards(current, target, maxDelta * Time.deltaTime);
			label.text = new UnlocalizedStringItem(current.ToString("n0"), StringItem.Effect.NoEffect);
			yield return null;
		}
		label.text = new UnlocalizedStringItem(current.ToString("n0"), StringItem.Effect.NoEffect);
	}

	private void PlaySound(AudioAsset asset) {
		audioPlayer.PlayAsset(asset);
	}

	/// <summary>
	/// Each frame writes the time left as two-digit fields, e.g. 5 minutes gives "05".
	/// TimeSpan.Hours leaves out whole days, so 25 hours shows "01".
	/// </summary>
	protected void Update () {
		if (dgm != null) {
			var ts = dgm.timeToNextReward;
			this.timeRemaining.SetParameter("HOURS", new UnlocalizedStringItem(ts.Hours.ToString("00"), StringItem.Effect.NoEffect));
			this.timeRemaining.SetParameter("MINUTES", new UnlocalizedStringItem(ts.Minutes.ToString("00"), StringItem.Effect.NoEffect));
			this.timeRemaining.SetParameter("SECONDS", new UnlocalizedStringItem(ts.Seconds.ToString("00"), StringItem.Effect.NoEffect));
		}
	}
}
