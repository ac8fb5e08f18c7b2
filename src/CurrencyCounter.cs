/*
 * Shows one wallet currency in a label and, after each transaction event, counts the shown number
 * toward the new wallet amount over time. OnEnable subscribes to TransactionEvent and sets both
 * the shown and target amounts to the provider's value. Each event starts a coroutine that waits a
 * frame, rereads the target and may start WaitAndAnimate. WaitAndAnimate plays the bar animations
 * and sound on increases, then restarts the single string-named DoAnimateToTarget count.
 * currentCurrency is shared between counts, so a restarted count carries on from the amount on
 * screen.
 */
using System;
using MazeRunner;
using UnityEngine;
using System.Collections;
using System.Text;
using Goods;

public class CurrencyCounter : MonoBehaviour {
	#region Inspector

	[SerializeField] private UILabel label;
	[SerializeField] private GameObject animationRoot;
	[SerializeField] private AudioAsset currencySound;

	[SerializeField] private CurrencyCounterProvider currencyCounterProvider;

	[SerializeField] private WalletHelper.CurrencyTypes currencyType = WalletHelper.CurrencyTypes.Coin;
	/// <summary>
	/// Amount counted per second of unscaled time, unless a change is too large to finish within
	/// maxDuration seconds.
	/// </summary>
	[SerializeField] private float maxDelta = 500f;
	[SerializeField] private float maxDuration = 2f;

	#endregion


	private StringBuilder stringBuilder;
	private Level _currentLevel;
	private LevelData _levelData;

	/// <summary>
	/// -1 means the clue count has not been read yet; the getter fills it on first access.
	/// </summary>
	private int _cluesTotal = -1;


	private float targetCurrency;
	private float currentCurrency;

	private UIAnimationPlayer[] animationPlayers;

	private AudioPlayer _audioPlayer;

	private Level currentLevel {
		get { return _currentLevel ?? (_currentLevel = LevelSelection.currentLevel); }
	}

	private LevelData levelData {
		get { return _levelData ?? (_levelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), currentLevel)); }
	}

	private int cluesTotal {
		get {
			if (_cluesTotal == -1) {
				_cluesTotal = currentLevel.GetNumberOfObstaclesOfType(WalletHelper.CurrencyTypes.Clue);
			}
			return _cluesTotal;
		}
	}

	/// <summary>
	/// Adds an AudioPlayer component on first access; later calls reuse the same component.
	/// </summary>
	private AudioPlayer audioPlayer {
		get {
			if (_audioPlayer == null) {
				_audioPlayer = gameObject.AddComponent<AudioPlayer>();
			}
			return _audioPlayer;
		}
	}

	private void Awake() {
		animationPlayers = animationRoot.GetComponentsInChildren<UIAnimationPlayer>();
	}

	private void OnEnable () {
		GlobalEvents.Subscribe<TransactionEvent>(OnTransactionEvent, false);
		// Both start equal, so no count runs on enable and the label shows the wallet amount at
		// once.
		currentCurrency = currencyCounterProvider.GetCurrency(currencyType);
		targetCurrency = currencyCounterProvider.GetCurrency(currencyType);
		label.text = GetText(currentCurrency);
	}

	private UnlocalizedStringItem GetText (float numberValue) {
		// "n0" rounds to a whole number with group separators, e.g. 1234.6 becomes "1,235" in a
		// culture that groups with commas.
		stringBuilder = new StringBuilder(numberValue.ToString("n0"));
		return new UnlocalizedStringItem(stringBuilder.ToString(), StringItem.Effect.NoEffect); 
	}

	private void OnDisable () {
		GlobalEvents.Unsubscribe<TransactionEvent>(OnTransactionEvent);
	}

	private void OnTransactionEvent(TransactionEvent evt) {
		this.StartCoroutine(OnTransactionEventImpl(evt));
	}

	private IEnumerator OnTransactionEventImpl(TransactionEvent evt) {
		yield return null;
		
		targetCurrency = currencyCounterProvider.GetCurrency(currencyType);
		
		// With no product, the count runs only if the amount changed. With a product, it runs
		// whenever the product's benefit or cost lists this currency under its lowercase name
		// (Coin gives "coin"), even if the amount is unchanged.
		if ((targetCurrency != currentCurrency && evt.Product == null) ||
			(evt.Product != null &&
			(evt.Product.Benefit.Currency.ContainsKey(currencyType.ToString().ToLower()) ||
			evt.Product.Cost.Currency.ContainsKey(currencyType.ToString().ToLower())))) {
			StartCoroutine(WaitAndAnimate(evt));
		}
	}

	private IEnumerator WaitAndAnimate(TransactionEvent evt) {
		if (targetCurrency > currentCurrency) {
			AnimateOnIncrease(evt);
		}
		// StopCoroutine by name only stops coroutines started by the same name, which is why the
		// start below also uses the string form; at most one count runs at a time.
		StopCoroutine("DoAnimateToTarget");
		StartCoroutine("DoAnimateToTarget", evt);
		yield break;
	}
	
	private void AnimateOnIncrease (TransactionEvent evt) {
		// ADJUST THE CURRENCY LABEL BAR
		if (animationPlayers != null) {
			foreach (UIAnimationPlayer animationPlayer in animationPlayers) {
				// Play forward
				animationPlayer.Play(true);
			}
		}
		// Only play the sound if the product is *not* pickup.
		//   This is because only the pickup animation will play in this case,
		//   and we want that in perfect tandem with the sound (since it's what the animation was designed for)
		if (!ProductIsPickup(evt.Product)) {
			PlaySound();
		}
	}
	
	private void PlaySound () {
		if (currencySound) {
			audioPlayer.PlayAsset(currencySound);
		}
	}

	private IEnumerator DoAnimateToTarget (TransactionEvent evt) {
		float current = currentCurrency;
		float target = targetCurrency;
		
		float delta = Mathf.Abs(target - current);
		// Example with the defaults 500 and 2: a change of 3000 gives duration 6, so speed becomes
		// 1500 per second and the count ends in 2 seconds. A change of 400 runs at 500 per second
		// for 0.8 seconds.
		float duration = delta / maxDelta;
		float minAudioInterval = 0.1f;
		float speed = maxDelta;
		
		if (duration > maxDuration) {
			// Only this count goes faster, so later small changes count at maxDelta again.
			speed = delta / maxDuration;
		}
		
		float lastAudioTime = 0;

		while (!Mathf.Approximately(current, target)) {
			// Sound plays at most once per 0.1 s of unscaled time, and never for pickup products.
			if (Time.unscaledTime - lastAudioTime > minAudioInterval) {
				if (!ProductIsPickup(evt.Product)) {
					PlaySound();
				}
				lastAudioTime = Time.unscaledTime;
			}
			// Unscaled time keeps the count running while Time.timeScale is 0.
			current = Mathf.MoveTowards(current, target, speed * Time.unscaledDeltaTime);
			yield return new WaitForEndOfFrame();
			label.text = GetText(current);
			// Kept at the amount shown, so a count stopped midway hands on from there.
			currentCurrency = current;
		}
		targetCurrency = target;
		currentCurrency = current;
		yield return new WaitForEndOfFrame();
		label.text = GetText(currentCurrency);
	}
	
	private bool ProductIsPickup(Product product) {
		// A product counts as a pickup when its benefit achievements hold its identifier plus
		// "-pickup"; for example, identifier "gem" needs the key "gem-pickup". A null product is
		// never a pickup.
		return product != null && product.Benefit.Achievements.ContainsKey(product.Identifier + "-pickup");
	}
}
