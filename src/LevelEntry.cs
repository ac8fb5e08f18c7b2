/*
 * Fills one row of a level list with the level's number and name. When given a Level, it also
 * loads that level's saved data for the current user and shows collected coins against the coins
 * in the level. It also wires the optional reset button to clear the pickups, save and refresh the
 * label.
 */
using UnityEngine;
using static Localization;

public class LevelEntry : MonoBehaviour
{
    [SerializeField]
    private UILabel numberLabel;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel coinProgressLabel;
    [SerializeField]
    private UIButton resetButton;

    public void SetLevelData(int levelNumber, string levelName)
    {
        numberLabel.text = new UnlocalizedStringItem(levelNumber.ToString());
        nameLabel.text = new UnlocalizedStringItem(levelName);
    }

    public void SetLevelData(int levelNumber, MazeRunner.Level level)
    {
        numberLabel.text = new UnlocalizedStringItem(levelNumber.ToString());
        nameLabel.text = new UnlocalizedStringItem(level.name);

        LevelData levelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level);

        //Coins        
        UpdateCoinProgress(levelData);

        if(resetButton != null)
        {
            // The handler captures this call's levelData, and each call adds one more handler to
            // the button.
            resetButton.onClick += () => 
            { 
                // Reset clears only pickups, so the coin count falls to 0 while tries and
                // objectives stay.
                levelData.Reset(); 
                SaveState.SaveLevelData(SaveState.GetCurrentUserID(), levelData);
                UpdateCoinProgress(levelData);
                SaveImplementation.Save();
            };
        }
    }

    private void UpdateCoinProgress(LevelData levelData)
    {
        if (coinProgressLabel == null) return;
        LocalizedStringItem coinProgress = new LocalizedStringItem("runner", "level_coin_progress");
        // Parameter "1" is the coins picked up and "2" is the level's total coin obstacles, for
        // example 4 and 10.
        coinProgress.SetParameter("1", new UnlocalizedStringItem(levelData.GetNumberOfObjectsPickedup<PickupCoin>().ToString()));
        coinProgress.SetParameter("2", new UnlocalizedStringItem(levelData.level.GetNumberOfObstaclesOfType(WalletHelper.CurrencyTypes.Coin).ToString()));
        coinProgressLabel.text = coinProgress;
    }
}
