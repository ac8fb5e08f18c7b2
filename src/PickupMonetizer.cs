/*
 * Turns in-run pickup events into wallet purchases of the matching products from the "pickups"
 * catalogue. On enable it finds Catalogues, loads the current user's player data once, and
 * subscribes to pickup and clue events; disable unsubscribes. A product is looked up by the
 * lowercased pickup type name. Ordinary pickups are bought after a delay chosen by currency and
 * first have a "-pickup" achievement added. Clue awards are bought at once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Goods;
using UnityEngine;

public class PickupMonetizer : MonoBehaviour {
  /// <summary>
  /// Signifies that a product as awarding that specific
  /// achievement. Used to create StatTracker's data.
  /// </summary>
  public const string PICKUP_ACHIEVEMENT_POSTFIX = @"-pickup";

  private Catalogues catalogues;
  private Catalogue pickupCatalogue;
  private Catalogue PickupCatalogue {
    get {
      if (catalogues == null) {
        return null;
      }
      // The lookup is cached once it succeeds. While GetCatalogue returns null, every access tries
      // again and logs another error.
      return pickupCatalogue ?? (pickupCatalogue = catalogues.GetCatalogue(Keys.SUBJECT_PICKUPS));
    }
  }

  private PlayerData playerData;

  private Dictionary<string, float> currencyDelayTimes;

  /// <summary>
  /// Maps each currency string to its delay. For example, with the defaults, Coin's string maps to
  /// 0.54 seconds. Two delay entries with the same currency type make Add throw.
  /// </summary>
  private void Awake() {
    currencyDelayTimes = new Dictionary<string, float>();
    foreach (CurrencyToFloat c in delays) {
      currencyDelayTimes.Add(WalletHelper.currencyStrings[c.currencyType], c.delay);
    }
  }

  [Serializable]
  private class CurrencyToFloat {
    public WalletHelper.CurrencyTypes currencyType = WalletHelper.CurrencyTypes.Coin; 
    public float delay;
    public CurrencyToFloat(WalletHelper.CurrencyTypes currencyType, float delay) {
      this.currencyType = currencyType;
      this.delay = delay;
    }
  }
  /// <summary>
  /// These are only defaults; values serialized on the component replace them.
  /// </summary>
  [SerializeField]
  private List<CurrencyToFloat> delays = new List<CurrencyToFloat> {
      new CurrencyToFloat(WalletHelper.CurrencyTypes.Coin, 0.54f),
      new CurrencyToFloat(WalletHelper.CurrencyTypes.Gem, 0.48f),
      new CurrencyToFloat(WalletHelper.CurrencyTypes.Clue, 0.48f),
    };

  private void OnEnable() {
    catalogues = Hierarchy.GetComponentWithTag<Catalogues>("Catalogues");

    // The player data is loaded on the first enable only and reused on later enables.
    if (playerData == null) {
      playerData = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
    }

    GlobalEvents.Subscribe<RunnerPickupEvent>(OnPickedUp, false);
    GlobalEvents.Subscribe<ClueAwardedEvent>(OnClueAwarded, false);
  }

  private void OnDisable() {
    GlobalEvents.Unsubscribe<RunnerPickupEvent>(OnPickedUp);
    GlobalEvents.Unsubscribe<ClueAwardedEvent>(OnClueAwarded);
  }

  private void OnPickedUp(RunnerPickupEvent evt) {
    if (PickupCatalogue == null) {
      return;
    }

    // Special case for Clue, since VC awarding would work much
    // better if it was handled by the PowerUp instance (to convey
    // it to the user.)
    if (evt.PickupType == Pickup.Type.Clue) {
      return;
    }

    string pickupName = evt.PickupType.ToString().ToLower();
    Product product = PickupCatalogue.Get(pickupName);
    if (product == null) {
      return;
    }

    StartCoroutine(DelayedBuy(product));
  }

  private IEnumerator DelayedBuy(Product product) {
    float delay = 0f;
    
    // Only the first entry of the benefit's currency table decides the delay, and hashtable order
    // is unspecified. A currency with no configured delay, or an empty table, gives 0. For
    // example, a coin-only product waits 0.54 seconds.
    foreach (DictionaryEntry de in product.Benefit.Currency) {
      var currencyString = de.Key.ToString();
      delay = currencyDelayTimes.ContainsKey(currencyString) ? currencyDelayTimes[currencyString] : 0f;
      break;
    }
    var t = new Timer(delay);
    // Yields one frame at a time for as long as the timer evaluates as true.
    while (t) { yield return null; }

    string pickupKey = product.Identifier + PICKUP_ACHIEVEMENT_POSTFIX;
    // The product is the instance stored in the catalogue, so the achievement is added to the
    // shared data once and stays for every later pickup. The guard stops a second Add from
    // throwing.
    if (!product.Benefit.Achievements.ContainsKey(pickupKey)) {
      product.Benefit.Achievements.Add(pickupKey, 1);
    }
    playerData.Wallet.Buy(product, OnTransactionCallback);
  }

  /// <summary>
  /// Unlike ordinary pickups, a clue is bought with no delay and without the "-pickup" achievement.
  /// </summary>
  private void OnClueAwarded(ClueAwardedEvent evt) {
    if (PickupCatalogue == null) {
      return;
    }

    string pickupName = evt.PickupType.ToString().ToLower();
    Product product = PickupCatalogue.Get(pickupName);
    if (product == null) {
      return;
    }

    playerData.Wallet.Buy(product, OnTransactionCallback);
  }

  /// <summary>
  /// The transaction result is ignored.
  /// </summary>
  private void OnTransactionCallback(Product product, Cost cost) {
  }
}
