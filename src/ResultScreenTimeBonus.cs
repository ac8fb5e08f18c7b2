/*
 * Counts the remaining time down to zero while counting the time-bonus coins up from zero, then
 * claims the bonus through TimeBonus. The bonusClaimed flag is reset on each enable, so ClaimBonus
 * acts once whether the animation finishes or SampleDisplayEnd cuts it short.
 */
using System.Collections;

using UnityEngine;

public class ResultScreenTimeBonus : ResultScreenSlide
{
	[SerializeField]
	private FormattedTimeDisplay lblTime;

	[SerializeField]
	private UILabel lblCoins;

	[SerializeField]
	private float secsPerSecond =	10f; // the ammount of seconds added to the total duration per second

	[SerializeField]
	private float minDuration =		1f;

	[SerializeField]
	private float maxDuration =		2.5f;

	[SerializeField]
	private AudioAsset coinCountAudio;

	private int coinsAtStart = 0; // coins at start don't show, only the time bonus calc

	public int CoinsPickedUp { get; private set; }

	private bool bonusClaimed = false;

	private TimeBonus _timeBonus;

	private TimeBonus timeBonus
	{
		get { if (_timeBonus == null)
					_timeBonus = Hierarchy.GetComponentWithTag<TimeBonus>("TimeBonus");

				return _timeBonus; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		lblTime.Display(timeBonus.TimeRemaining);
		bonusClaimed = false;
	}

	public override void InitializeSlide()
	{
		// Counts each coin event after this call; OnEnable does not reset the count.
		GlobalEvents.Subscribe<RunnerCoinEvent>((RunnerCoinEvent e) => { CoinsPickedUp++; });
		lblCoins.text = GetCurrencyStringItem(0f);
	}

	protected override IEnumerator DoDisplay()
	{
		yield return StartCoroutine(AnimateCalculation());
	}

	private IEnumerator AnimateCalculation()
	{
		lblCoins.text = GetCurrencyStringItem(0f);
		lblTime.Display(timeBonus.TimeRemaining);

		Timer t = new Timer(0.5f, true);
		while (t)
			yield return null;

		// E.g. 30 s left at 10 per second gives 3 s, clamped to 2.5; 5 s left gives 0.5, raised to
		// 1.
		float duration = Mathf.Clamp(timeBonus.TimeRemaining / secsPerSecond, minDuration, maxDuration);

		// now animate the display from current to '0'
		t = new Timer(duration, true);
		float timeSrc = timeBonus.TimeRemaining;
		float timeDst = 0f;
		float timeVal = timeSrc;

		float coinSrc = 0f;
		float coinDst = timeBonus.BonusProduct.Benefit.GetCurrency("coin");
		float coinVal = coinSrc;

		float lastAudioTime = 0f;
		float minAudioInterval = 0.1f;
		while (t)
		{
			yield return new WaitForEndOfFrame();
			timeVal = Mathf.Lerp(timeSrc, timeDst, t.progress);
			coinVal = Mathf.Lerp(coinSrc, coinDst, t.progress);
			lblCoins.text = GetCurrencyStringItem(coinVal);
			lblTime.Display(timeVal);

			// Limits the counting sound to once per 0.1 s, whatever the frame rate.
			if (Time.time - lastAudioTime > minAudioInterval)
			{
				AudioPlayer.Blast(coinCountAudio);
				lastAudioTime = Time.time;
			}
		}

		yield return new WaitForEndOfFrame();

		// Writes the exact end values, since the loop's last frame may stop short of progress 1.
		timeVal = timeDst;
		coinVal = coinDst;

		lblCoins.text = GetCurrencyStringItem(coinVal);
		lblTime.Display(timeVal);

		yield return new WaitForSeconds(0.5f);

		ClaimBonus();
	}

	public override void SampleDisplayEnd()
	{
		base.SampleDisplayEnd();
		lblCoins.text = GetCurrencyStringItem(timeBonus.BonusProduct.Benefit.GetCurrency("coin"));
		lblTime.Display(0f);
		ClaimBonus();
	}

	private void ClaimBonus()
	{
		if (!bonusClaimed)
		{
			timeBonus.ClaimBonus();
			bonusClaimed = true;
		}
	}

	/// <summary>
	/// "n0" rounds to a whole number with the current culture's group separators, e.g. 1234.6 shows
	/// as 1,235 in English.
	/// </summary>
	private static StringItem GetCurrencyStringItem(float val)
	{
		return new UnlocalizedStringItem(val.ToString("n0"));
	}
}
