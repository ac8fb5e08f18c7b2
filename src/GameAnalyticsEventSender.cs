/*
 * Forwards gameplay and economy events from GlobalEvents to GameAnalytics as colon-separated event
 * IDs, most built from the area and level names. Start subscribes once, on an object kept across
 * scene loads. Run start, death, revive, win and quit go out as design events, while wallet
 * snapshots and store transactions go out as business events, one per currency. Pickup and boost
 * counts build up in static totals during a run, and OnRunnerEnd reports them and then zeroes them
 * for the next run.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Linq;

public class GameAnalyticsEventSender : MonoBehaviour
{
	/// <summary>
	/// Created at each run start; its time is sent as the run's duration when a win is reported.
	/// </summary>
	private Timer gameTime;

	/// <summary>
	/// Per-run totals, static so every instance shares them. Pickup transactions and boost events
	/// feed them, and OnRunnerEnd reports and resets them.
	/// </summary>
	private static int coins_collected_total = 0;
	private static int gems_collected_total = 0;
	private static int clues_collected_total = 0;
	private static int boosts_collected_total = 0;

	private enum Subjects
	{
		upgrades = 0,
		characters,
		gifts,
		area,
		goodies,
		objectives,
		pickups,
		xp,
		gamble_spin,
		gamble_upgrade_1,
		gamble_upgrade_2,
		v4vc,
		revive
	}

	/// <summary>
	/// Fetched through SaveState for the current user on every read, with nothing cached, so a
	/// method reading several fields makes several calls.
	/// </summary>
	PlayerData playerData
	{
		get
		{
			return SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
		}
	}

	void Start()
	{
		// Keeps the handlers subscribed across scene changes; otherwise this object would be
		// destroyed with its scene.
		DontDestroyOnLoad(gameObject);
		GlobalEvents.Subscribe<RunnerBeginEvent>(OnRunnerBegin, true);
		GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd, true);
		GlobalEvents.Subscribe<UIButtonEvent>(OnUIButtonClicked, true);

		GlobalEvents.Subscribe<RunnerReviveEvent>(OnReviveEvent, true);
		GlobalEvents.Subscribe<RunnerDiedEvent>(OnDeathEvent, true);

		GlobalEvents.Subscribe<Goods.TransactionEvent>(OnTransaction, true);

		GlobalEvents.Subscribe<RunnerBoostEvent>(OnBoost, true);

        GlobalEvents.Subscribe<AreaUnlockedEvent>(OnAreaUnlocked, true);
		GlobalEvents.Subscribe<DailyGiftManager.TimeCheatEvent>(OnTimeCheat, true);
	}

	void OnTimeCheat(DailyGiftManager.TimeCheatEvent evt)
	{
		// The time span's text forms the last segment of the event ID.
		string eventID = "Cheating:TimeCheat:" + evt.timeSpan.ToString();
		GA.API.Design.NewEvent(eventID);
	}

    void OnAreaUnlocked(AreaUnlockedEvent evt)
    {
        string eventID = "Gameplay:AreaUnlocked:" + evt.area;
        GA.API.Design.NewEvent(eventID);
    }

	void OnBoost(RunnerBoostEvent evt)
	{
		// Only counted here; it is reported on a win and reset in OnRunnerEnd.
		boosts_collected_total++;
	}

	void OnDeathEvent(RunnerDiedEvent evt)
	{
		// Two events per death: one keyed by area and level, and one keyed by the hazard name
		// alone, with no area or level in it.
		StringBuilder builder = new StringBuilder();
		builder.Append("Gameplay:Death:");
		// The area being played, as in the start, win and quit events.
		builder.Append(LevelSelection.CurrentlySelectedArea.name);
		builder.Append(":");
		builder.Append(LevelSelection.currentLevelData.level.name);
		string eventID = builder.ToString();
		GA.API.Design.NewEvent(eventID);

		eventID = "Gameplay:Death:Hazards:" + evt.hazardName;
		GA.API.Design.NewEvent(eventID);

	}

	void OnReviveEvent(RunnerReviveEvent evt)
	{
		// Filed under the Quit branch as ReviveSuccess, with area and level taken from
		// LevelSelection rather than from the event.
		StringBuilder builder = new StringBuilder();

		//revive success
		builder.Append("Gameplay:Quit:ReviveSuccess:");
		builder.Append(LevelSelection.CurrentlySelectedArea.name);
		builder.Append(":");
		builder.Append(LevelSelection.currentLevelData.level.name);
		string eventID = builder.ToString();
		GA.API.Design.NewEvent(eventID);
	}

	void OnRunnerBegin(RunnerBeginEvent evt)
	{
		gameTime = new Timer(0f);

		StringBuilder builder = new StringBuilder();

		builder.Append("Gameplay:Start:");
		builder.Append(evt.area.name);
		builder.Append(":");
		builder.Append(evt.levelData.level.name);
		builder.Append(":");

		// Buckets the zero-based attempt count: 0 gives Attempt_1, 1 to 4 give Attempt_2_to_5, 5
		// to 19 give Attempt_6_to_20, and any other value, negatives included, gives
		// Attempt_20_plus. For example, attempt 3 yields
		// Gameplay:Start:<area>:<level>:Attempt_2_to_5.
		int attempt = evt.attempt;
		if (attempt == 0)
		{
			// On the first attempt only, balance, total spent and burn ratio are sent for gems,
			// clues and coins: nine business events, all sent before the start event itself.
			SendWalletUpdate(evt, WalletHelper.CurrencyTypes.Gem);
			TotalSpentEvent(evt, WalletHelper.CurrencyTypes.Gem);
			BurnRatioEvent(evt, WalletHelper.CurrencyTypes.Gem);

			SendWalletUpdate(evt, WalletHelper.CurrencyTypes.Clue);
			TotalSpentEvent(evt, WalletHelper.CurrencyTypes.Clue);
			BurnRatioEvent(evt, WalletHelper.CurrencyTypes.Clue);

			SendWalletUpdate(evt, WalletHelper.CurrencyTypes.Coin);
			TotalSpentEvent(evt, WalletHelper.CurrencyTypes.Coin);
			BurnRatioEvent(evt, WalletHelper.CurrencyTypes.Coin);
			builder.Append("Attempt_1");
		}
		else if (attempt > 0 && attempt < 5)
		{
			builder.Append("Attempt_2_to_5");
		}
		else if (attempt >= 5 && attempt < 20)
		{
			builder.Append("Attempt_6_to_20");
		}
		else
		{
			builder.Append("Attempt_20_plus");
		}

		string eventID = builder.ToString();
		GA.API.Design.NewEvent(eventID);
	}

	void SendWalletUpdate(RunnerBeginEvent evt, WalletHelper.CurrencyTypes currencyType)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append("Monetization:Bankroll:");
		builder.Append(evt.area.name);
		builder.Append(":");
		builder.Append(evt.levelData.level.name);
		builder.Append(":");
		string eventID = builder.ToString();
		// The currency type's enum name serves as the business event's currency, and the balance
		// is cast to int for the amount.
		GA.API.Business.NewEvent(eventID, currencyType.ToString(), (int)WalletHelper.GetCurrency(currencyType));

		Debug.Log(eventID + "  " + currencyType.ToString());
	}

	void TotalSpentEvent(RunnerBeginEvent evt, WalletHelper.CurrencyTypes currencyType)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append("Monetization:TotalSpent:");
		builder.Append(evt.area.name);
		builder.Append(":");
		builder.Append(evt.levelData.level.name);
		builder.Append(":");
		string eventID = builder.ToString();
		// Stays 0 for any currency type other than the three checked below.
		int count = 0;
		if (currencyType == WalletHelper.CurrencyTypes.Clue)
		{
			count = playerData.TotalClueSpend;
		}
		if (currencyType == WalletHelper.CurrencyTypes.Coin)
		{
			count = playerData.TotalCoinSpend;
		}
		if (currencyType == WalletHelper.CurrencyTypes.Gem)
		{
			count = playerData.TotalGemSpend;
		}
		GA.API.Business.NewEvent(eventID, currencyType.ToString(), count);   
	}

	void BurnRatioEvent(RunnerBeginEvent evt, WalletHelper.CurrencyTypes currencyType)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append("Monetization:BurnRatio:");
		builder.Append(evt.area.name);
		builder.Append(":");
		builder.Append(evt.levelData.level.name);
		builder.Append(":");
		string eventID = builder.ToString();
		// In percent, as a business event's amount is whole: spending 150 out of 200 earned
		// reports 75, and 450 out of 200 reports 225. A zero earned total is skipped and reports 0.
		int count = 0;
		if (currencyType == WalletHelper.CurrencyTypes.Clue && playerData.TotalClueGot != 0)
		{
			count = (int)(100f * playerData.TotalClueSpend / playerData.TotalClueGot);
		}
		if (currencyType == WalletHelper.CurrencyTypes.Coin && playerData.TotalCoinGot != 0)
		{
			count = (int)(100f * playerData.TotalCoinSpend / playerData.TotalCoinGot);
		}
		if (currencyType == WalletHelper.CurrencyTypes.Gem && playerData.TotalGemGot != 0)
		{
			count = (int)(100f * playerData.TotalGemSpend / playerData.TotalGemGot);
		}
		GA.API.Business.NewEvent(eventID, currencyType.ToString(), count);

	}

	void OnTransaction(Goods.TransactionEvent evt)
	{
		// Dispatches on the product's subject; the first match wins, and a subject matching none
		// of the branches sends nothing.
		if (evt.Product.Subject == Goods.Keys.SUBJECT_UPGRADES)
		{
			TrackUpgradeEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_GIFTS)
		{
			TrackGiftsEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_GOODIES)
		{
			TrackGoodiesEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_CHARACTERS)
		{
			TrackCharactersEvent(evt);
		}
		else if (evt.Product.Subject.Contains(Goods.Keys.SUBJECT_AREAS))
		{
			// Areas match by substring rather than equality, so any subject containing the areas
			// key lands here unless an earlier exact check took it.
			TrackAreasEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_OBJECTIVES)
		{
			TrackObjectivesEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_PICKUPS)
		{
			// Pickups send no event here; they only add to the per-run totals.
			TrackPickupsEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_GAMBLESPIN)
		{
			TrackGambleEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_GAMBLEUP1)
		{
			TrackGambleUpgrade1Event(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_GAMBLEUP2)
		{
			TrackGambleUpgrade2Event(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_V4VC)
		{
			TrackV4VCEvent(evt);
		}
		else if (evt.Product.Subject == Goods.Keys.SUBJECT_REVIVE)
		{
			TrackReviveEvent(evt);
		}
	}

	/// <summary>
	/// Each of these Track methods sends what the player received and what they paid, under its own
	/// category and the product identifier. Which of the two calls comes first only changes the
	/// send order.
	/// </summary>
	void TrackGambleEvent(Goods.TransactionEvent evt)
	{
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Gamble:" + evt.Product.Identifier);
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Gamble:" + evt.Product.Identifier);
	}

	void TrackGambleUpgrade1Event(Goods.TransactionEvent evt)
	{
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:GambleUpgrade1:" + evt.Product.Identifier);
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:GambleUpgrade1:" + evt.Product.Identifier);
	}

	void TrackGambleUpgrade2Event(Goods.TransactionEvent evt)
	{
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:GambleUpgrade2:" + evt.Product.Identifier);
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:GambleUpgrade2:" + evt.Product.Identifier);
	}

	void TrackV4VCEvent(Goods.TransactionEvent evt)
	{
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:AdColonyV4VC:" + evt.Product.Identifier);
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:AdColonyV4VC:" + evt.Product.Identifier);
	}

	void TrackReviveEvent(Goods.TransactionEvent evt)
	{
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Revive:" + evt.Product.Identifier);
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Revive:" + evt.Product.Identifier);
	}

	void TrackObjectivesEvent(Goods.TransactionEvent evt)
	{
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Objectives:" + evt.Product.Identifier);
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Objectives:" + evt.Product.Identifier);
	}

	void TrackGoodiesEvent(Goods.TransactionEvent evt)
	{
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Goodies:" + evt.Product.Identifier);
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Goodies:" + evt.Product.Identifier);
	}

	void TrackAreasEvent(Goods.TransactionEvent evt)
	{
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Areas:" + evt.Product.Identifier);
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Areas:" + evt.Product.Identifier);
	}

	void TrackGiftsEvent(Goods.TransactionEvent evt)
	{
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Gifts:" + evt.Product.Identifier);
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Gifts:" + evt.Product.Identifier);
	}

	void TrackCharactersEvent(Goods.TransactionEvent evt)
	{
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Characters:" + evt.Product.Identifier);
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Characters:" + evt.Product.Identifier);
	}

	void TrackUpgradeEvent(Goods.TransactionEvent evt)
	{
		MonetizationCostEvent(evt, "Monetization:PlayerSpend:Upgrades:" + evt.Product.Identifier);
		MonetizationBenefitEvent(evt, "Monetization:PlayerReceived:Upgrades:" + evt.Product.Identifier);
	}

	void TrackPickupsEvent(Goods.TransactionEvent evt)
	{
		// Values are unboxed as float and then truncated to int, since a boxed float cannot be
		// cast straight to int; a value of 2.9 adds 2. Keys other than coin, gem and clue are
		// skipped.
		foreach (DictionaryEntry entry in evt.Product.Benefit.Currency)
		{
			if (entry.Key.ToString() == "coin")
			{
				coins_collected_total += (int)(float)entry.Value;
			}
			else if (entry.Key.ToString() == "gem")
			{
				gems_collected_total += (int)(float)entry.Value;
			}
			else if (entry.Key.ToString() == "clue")
			{
				clues_collected_total += (int)(float)entry.Value;
			}
		}
	}

	void MonetizationBenefitEvent(Goods.TransactionEvent evt, string EventString)
	{
		if (evt.Product.Benefit.Currency.Count > 0)
		{
			// One business event per currency entry, using the key's text as the currency and the
			// value's text parsed as the amount.
			foreach (DictionaryEntry entry in evt.Product.Benefit.Currency)
			{
				GA.API.Business.NewEvent(EventString, entry.Key.ToString(), int.Parse(entry.Value.ToString()));

			}
		}
	}

	void MonetizationCostEvent(Goods.TransactionEvent evt, string EventString)
	{
		// Same as the benefit path, but over the product's cost; with no count check, an empty
		// cost table sends nothing.
		foreach (DictionaryEntry entry in evt.Product.Cost.Currency)
		{
			GA.API.Business.NewEvent(EventString, entry.Key.ToString(), int.Parse(entry.Value.ToString()));
		}
	}

	void OnRunnerEnd(RunnerEndEvent evt)
	{
		// A win sends the duration and the four collected totals as design events, each with a
		// suffix on the area and level ID, such as Gameplay:Win:<area>:<level>:CoinsCollected. A
		// quit sends one event, and any other result sends only the business totals below.
		if (evt.result == RunnerEndEvent.RESULT.WIN)
		{
			float timeSec = gameTime.time;

			StringBuilder builder = new StringBuilder();
			builder.Append("Gameplay:Win:");
			builder.Append(LevelSelection.CurrentlySelectedArea.name);
			builder.Append(":");
			builder.Append(LevelSelection.currentLevelData.level.name);

			string eventID = builder.ToString();
			Debug.Log(eventID);
			GA.API.Design.NewEvent(eventID + ":Duration", timeSec);
			GA.API.Design.NewEvent(eventID + ":CoinsCollected", coins_collected_total);
			GA.API.Design.NewEvent(eventID + ":CluesCollected", clues_collected_total);
			GA.API.Design.NewEvent(eventID + ":GemsCollected", gems_collected_total);
			GA.API.Design.NewEvent(eventID + ":BoostsCollected", boosts_collected_total);
		}
		else if (evt.result == RunnerEndEvent.RESULT.QUIT)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("Gameplay:Quit:");
			builder.Append(LevelSelection.CurrentlySelectedArea.name);
			builder.Append(":");
			builder.Append(LevelSelection.currentLevelData.level.name);

			string eventID = builder.ToString();
			GA.API.Design.NewEvent(eventID);
			Debug.Log(eventID);
		}

		// Sent for every result, and then all four totals are zeroed so the next run starts from
		// 0; boosts are reported only on a win.
		GA.API.Business.NewEvent("Monetization:TotalCoinsCollected", "coin", coins_collected_total);
		GA.API.Business.NewEvent("Monetization:TotalCluesCollected", "clue", clues_collected_total);
		GA.API.Business.NewEvent("Monetization:TotalGemsCollected", "gem", gems_collected_total);

		coins_collected_total = 0;
		gems_collected_total = 0;
		clues_collected_total = 0;
		boosts_collected_total = 0;
	}

	void OnUIButtonClicked(UIButtonEvent evt)
	{
		// Only buttons with an id and a Result or Monetization type are reported, and the id is
		// used as the whole event ID.
		if (!string.IsNullOrEmpty(evt.id))
		{
			if (evt.type == GA_ButtonType.Result)
			{
				GA.API.Design.NewEvent(evt.id);
			}
			else if (evt.type == GA_ButtonType.Monetization)
			{
				GA.API.Design.NewEvent(evt.id);
			}
		}
	}
}
