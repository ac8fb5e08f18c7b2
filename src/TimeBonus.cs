/*
 * Turns the time left after a won run into a coin bonus that the player can claim. Each winning
 * run end reads the remaining time from the TimedRunTracker and builds a fresh bonus product.
 * ClaimBonus buys that product through the wallet and saves. The event subscription lasts from
 * Awake to OnDestroy.
 */
using UnityEngine;
using MazeRunner;
using Goods;

public class TimeBonus : MonoBehaviour {
  private Product bonusProduct;

  public Product BonusProduct {
    get { return bonusProduct; }
  }

  public float TimeRemaining { get; private set; }

  private void Awake() {
    GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEndHandle, false);
  }

  private void OnDestroy() {
    GlobalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEndHandle);
  }

  void OnRunnerEndHandle(RunnerEndEvent evt) {
    if (evt.result == RunnerEndEvent.RESULT.WIN) {
      TimeRemaining = Hierarchy.GetComponentWithTag<TimedRunTracker>("TimedRunTracker").remaining;
      CalculateTimeBonus();
    }
  }

  void CalculateTimeBonus() {
    // The coin amount is the remaining time times the per-second rate, rounded by Mathf.Round,
    // which rounds halves to even. For example, 12.4 s at a rate of 5 gives 62 coins.
    float awardedCoin = Mathf.Round((float)((SecureFloat)TimeRemaining * MazeRunner.GameCore.TIME_BONUS_COIN_PER_SECOND));

    bonusProduct = new Product("timebonus");
    bonusProduct.Identifier = "timebonus";
    // The amount is stored as a boxed float, and Benefit.GetCurrency reads it back through its
    // string form.
    bonusProduct.Benefit.Currency.Add("coin", awardedCoin);
  }

  /// <summary>
  /// BonusProduct stays null until a winning run end has been handled, so a claim before that
  /// passes null to Buy.
  /// </summary>
  public void ClaimBonus() {
    WalletHelper.Wallet.Buy(BonusProduct, (Product a, Cost b) => { return; });
    SaveImplementation.Save();
  }
}
