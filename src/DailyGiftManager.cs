using System;
using UnityEngine;

/// <summary>
/// The daily gift: a gift of the "gifts" catalogue every MINUTES_PER_DAILY minutes, one day of a
/// seven-day row at a time (the last day is the grand prize). A gift left a whole further period
/// unclaimed breaks the row, which starts again at the first day. The row lives in the save
/// (SaveState's player time: when the gift clock was last read, the day of the next gift and when
/// the last one was claimed); a clock set back before the last reading is told as a time cheat.
/// Tagged "Dailies".
/// </summary>
public class DailyGiftManager : MonoBehaviour
{
	/// <summary>
	/// The clock was set back by timeSpan since the gift clock was last read.
	/// </summary>
	public class TimeCheatEvent
	{
		public TimeSpan timeSpan;
	}

	private const int DAYS = 7;

	/// <summary>
	/// Set when the row was broken, until the daily screen has told the player.
	/// </summary>
	public static bool NeedToShowFailure { get; set; }

	/// <summary>
	/// Set while the gift of a row that goes on waits, so the daily screen moves on from the day
	/// before.
	/// </summary>
	public static bool NeedToShowTransition { get; private set; }

	private SaveState.DailyProgress saved;

	private int period
	{
		get { return MazeRunner.GameCore.MINUTES_PER_DAILY * 60; }
	}

	/// <summary>
	/// The day of the next gift, from 0.
	/// </summary>
	public int progressionNumber
	{
		get { return saved.progress; }
	}

	public bool hasReward
	{
		get { return PingServer.now - saved.claimTime >= period; }
	}

	public TimeSpan timeToNextReward
	{
		get { return TimeSpan.FromSeconds(Mathf.Max(0, saved.claimTime + period - PingServer.now)); }
	}

	protected void Awake()
	{
		int now = PingServer.now;
		saved = SaveState.LoadPlayerTime(SaveState.GetCurrentUserID());
		if (saved.valid && now < saved.time)
		{
			GlobalEvents.Invoke(new TimeCheatEvent { timeSpan = TimeSpan.FromSeconds(saved.time - now) });
		}
		int progress = saved.progress;
		if (progress > 0 && now - saved.claimTime >= 2 * period)
		{
			progress = 0;
			NeedToShowFailure = true;
		}
		Save(now, progress, saved.claimTime);
		NeedToShowTransition = progress > 0 && hasReward;
	}

	/// <summary>
	/// The gift of a day of the row.
	/// </summary>
	public Goods.Product Get(int day)
	{
		return Hierarchy.GetComponentWithTag<Goods.Catalogues>("Catalogues").GetCatalogue(Goods.Keys.SUBJECT_GIFTS).Get("day_" + (day + 1));
	}

	/// <summary>
	/// Puts the waiting gift into the wallet and moves the row on; without a gift waiting it does
	/// nothing.
	/// </summary>
	public void ClaimCurrentReward()
	{
		if (!hasReward)
		{
			return;
		}
		int now = PingServer.now;
		WalletHelper.Wallet.Buy(Get(saved.progress));
		Save(now, (saved.progress + 1) % DAYS, now);
		NeedToShowTransition = false;
	}

	private void Save(int now, int progress, int claimTime)
	{
		saved = new SaveState.DailyProgress(now, progress, claimTime);
		SaveState.SavePlayerTime(SaveState.GetCurrentUserID(), saved);
		SaveImplementation.Save();
	}
}
