/*
 * Sets the map room title to either a clue countdown or an area-select prompt, recomputed on
 * enable and on each ReevaluateDisplay call. The countdown is chosen when the area after the
 * player's highest area exists, is locked and needs more than zero gems. It then shows the clues
 * required for that area minus clues found, and loops a pulse animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MapRoomTitleBar : MonoBehaviour
{
    [SerializeField]
    private UILabel textLabel;
    [SerializeField]
    private SerializedString cluesRemainingText;
    [SerializeField]
    private SerializedString areaSelectText;
    [SerializeField]
    private UIAnimationPlayer animPlayer;

    private int TotalCluesFound { get { return (int)WalletHelper.Wallet.GetAchievement(WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Clue]); } }

    public void ReevaluateDisplay()
    {
        CheckMode();
    }
    void OnEnable()
    {
        CheckMode();
    }
    
    void OnDisable()
    {
        StopCoroutine("Pulse");
    }

    private void CheckMode()
    {
        var areaLibrary = MazeRunner.AreaLibrary.Instance;
        var playerData = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
        var currentArea = playerData.HighestArea;
        var nextArea = areaLibrary.NextArea(currentArea);

        var shouldDisplayClueMode = nextArea != null &&
                                    areaLibrary.IsLocked(nextArea) &&
                                    areaLibrary.GemsToUnlock(nextArea) > 0;
        if (shouldDisplayClueMode)
        {
            var clues = MazeRunner.AreaLibrary.Instance.CluesToArea(nextArea);
            // For example, 12 clues required with 9 found displays 3.
            var remaining = clues - TotalCluesFound;            
            textLabel.text = cluesRemainingText;
            textLabel.SetParameter("VALUE", new UnlocalizedStringItem(remaining.ToString(), StringItem.Effect.NoEffect));
            // Stopped before starting so repeated checks never run two pulse loops; StopCoroutine
            // by name only reaches coroutines started by name, as here.
            StopCoroutine("Pulse");
            StartCoroutine("Pulse");
        }
        else
        {
            StopCoroutine("Pulse");
            textLabel.text = areaSelectText;
        }
    }

    private IEnumerator Pulse()
    {
        while (true)
        {
            yield return animPlayer.Play(true);
        }
    }
}
