/*
 * Leaves the level for the glade scene. The tutorial resets the clue achievement and exits at
 * once. Otherwise an interstitial ad plays when one is available, and the exit waits for its
 * callback. Exit clears the level selection, raises the loading event, removes the pause state's
 * time modifier, fades music and loads the GladeLoading scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Screen just loads to the Glade. Isn't graphical.
/// </summary>
public class LoadingToGlade : GUIInterfaceScreen
{
  [SerializeField] protected RunnerGame.PauseState pauseState;

  /// <summary>
  /// Static, so it outlives this screen; the result screen sets it when a reward plays.
  /// </summary>
  public static bool showedReward = false;
  
  protected override void Activate()
  {
    base.Activate();

    if (LevelSelection.IsTutorial)
    {
      string label = WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Clue];
      WalletHelper.Wallet.ResetAchievement(label);
      Exit();
    }
    else
    {
      StartCoroutine("InterstitialAndExit");
    }
  }

  IEnumerator InterstitialAndExit()
  {
    bool continue_ = true;

    if (AdManager.InterstitialAvailable)
    {
      GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.START_INTERSTITIAL));

      Debug.Log("interstitial available!");
      continue_ = false;

      // The fade color is cleared instantly before the ad starts.
      NGUIFader.FadeColor(Color.clear, 0.0f, true, true);
      AdManager.PlayInterstitial(VideoType.BackToGlade, (bool r) =>
      {
        continue_ = true;
        GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.END_INTERSTITIAL));
      });
    }else{
      Debug.Log("interstitial NOT available!");
    }
    Debug.Log("wait for interstitial");

    // Only waits when an ad was started; otherwise continue_ stays true and Exit runs at once.
    while (!continue_)
      yield return null;
    Debug.Log("interstitial DONE!");
    Exit();
  }
  void Exit()
  {
    LevelSelection.Clear();

    GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.LOADING_GLADE));

    TimeManager.RemoveTimeModifier(pauseState);
    Music.FadeOutAll(1.0f);
    Application.LoadLevel("GladeLoading");
  }
}
