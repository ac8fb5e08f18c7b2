/*
 * Keeps a pause-screen label showing clues picked up against the level's total. The total is the
 * number of clue obstacles in the level selected when Awake runs. The picked-up figure is the
 * current user's saved pickup count plus the clue pickups seen through the global
 * RunnerPickupEvent since Awake.
 */
using UnityEngine;
using MazeRunner;

public class PauseScreenDisplayClues : MonoBehaviour
{
    [SerializeField]
    private UILabel displayLabel;
    private Level CurrentLevel { get; set; }

    private int currentCount = 0;

    private void Awake()
    {
        CurrentLevel = LevelSelection.currentLevel;
        // The subscription lasts from Awake to OnDestroy rather than following the enabled state.
        GlobalEvents.Subscribe<RunnerPickupEvent>(OnPickupEvent, false);
        GetClues();
    }

    void OnDestroy()
    {
        GlobalEvents.Unsubscribe<RunnerPickupEvent>(OnPickupEvent);
    }

    private void GetClues()
    {
        int maxClues = CurrentLevel.GetNumberOfObstaclesOfType(WalletHelper.CurrencyTypes.Clue);
        LevelData levelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), CurrentLevel);
        // For example, 3 clues in the save and 2 picked up since Awake show 5 against the total.
        int piledUpClues = currentCount + levelData.GetNumberOfObjectsPickedup<PickupClue>();

        displayLabel.SetParameter("PICKEDUP", new UnlocalizedStringItem(piledUpClues.ToString(), StringItem.Effect.NoEffect));
        displayLabel.SetParameter("TOTAL", new UnlocalizedStringItem(maxClues.ToString(), StringItem.Effect.NoEffect));
    }

    private void OnPickupEvent(RunnerPickupEvent evt)
    {
        // Other pickup types are ignored and leave the label unchanged.
        if (evt.PickupType == Pickup.Type.Clue)
        {
            ++currentCount;
            GetClues();
        }
    }
}
