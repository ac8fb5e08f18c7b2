/*
 * Builds and shows the grid of level tiles for one area and tracks which level is selected.
 * DisplayArea hides the panel, rebuilds tiles from the area's sorted levels and preselects a
 * level. It disables tiles whose levels are not yet available, then reveals the panel after one
 * frame. A level never attempted, whose unlock animation has not been shown, gets a one-time
 * unlock animation before it is selected. Each selection change, whether preselected, animated or
 * picked by a tile toggle, is raised through onLevelSelected.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MissionSelectionAreaDisplay : MonoBehaviour
{
    /// <summary>
    /// Events start with empty handlers, so they can be invoked without a null check.
    /// </summary>
    public event Action<MazeRunner.Level> onLevelSelected = (lvl) => { };
    public event Action<MazeRunner.Area> onDisplayStarted = (areaDisplayed) => { };

    private MazeRunner.Level selectedLevel;

    private UIPanel panel;
    [SerializeField]
    private GameObject missionTilePrefab;
    [SerializeField]
    private UIGrid missionGrid;
    [SerializeField]
    private AudioAsset unlockSound;

    [SerializeField]
    private UILabel cluesForNextLabel;
    [SerializeField]
    private GameObject unlockElements;

    private Dictionary<MissionTile, MazeRunner.Level> missionTiles = new Dictionary<MissionTile, MazeRunner.Level>();

    public MazeRunner.Area DisplayedArea { get; private set; }

    private MazeRunner.Level SelectedLevel
    {
        get { return selectedLevel; }
        // Assigning raises onLevelSelected even when the level is unchanged.
        set
        {
            selectedLevel = value;
            onLevelSelected(selectedLevel);
        }
    }

    private UIPanel Panel
    {
        get
        {
            if (panel == null)
            {
                panel = GetComponentInChildren<UIPanel>();
            }
            return panel;
        }
    }

    private int TotalCluesFound { get { return (int)WalletHelper.Wallet.GetAchievement(WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Clue]); } }

    public Coroutine DisplayArea(MazeRunner.Area area)
    {
        return StartCoroutine(DoDisplayArea(area));
    }

    /// <summary>
    /// Affects only tiles that exist now; tiles built by a later DisplayArea start without this
    /// request.
    /// </summary>
    public void RequestDisableAll(object requester)
    {
        foreach (var tile in missionTiles.Keys)
        {
            tile.RequestDisable(requester);
        }
    }

    public void ReleaseDisableAll(object requester)
    {
        foreach (var tile in missionTiles.Keys)
        {
            tile.ReleaseDisable(requester);
        }       
    }

    private IEnumerator DoDisplayArea(MazeRunner.Area area)
    {
        Panel.alpha = 0;
        DisplayedArea = area;
        // Raised after DisplayedArea is set, so listeners can read the new area.
        onDisplayStarted(area);
        ClearTiles();
        area.SortAllLevels();
        SelectedLevel = PreselectLevel(DisplayedArea);
        MazeRunner.Level animateLevel = null;
        var pd = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
        // The selected level's save data decides whether its unlock animation plays: it needs zero
        // tries and no prior showing.
        var ld = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), SelectedLevel);
        if (ld.numberOfTries == 0 && !pd.HasLevelUnlockAnimationBeenShown(SelectedLevel))
        {
            animateLevel = SelectedLevel;
            // Marked as shown before the animation runs, so the next display of this area does not
            // replay it.
            pd.MarkLevelUnlockAnimationAsShown(SelectedLevel);
        }
        
        InstantiateTiles(DisplayedArea);
        SetTileStates(DisplayedArea, animateLevel);
        // Destroy in ClearTiles takes effect only at the end of the frame, so waiting one frame
        // lets the grid reposition without the old tiles.
        yield return null;
        missionGrid.Reposition();

        SetupUnlockButton();

        Panel.alpha = 1f;
    }

    private void SetupUnlockButton()
    {
        var areaLibrary = MazeRunner.AreaLibrary.Instance;
        var nextArea = areaLibrary.NextArea(DisplayedArea);

        // Unlock elements appear only when the next area exists, is locked and costs gems; the
        // label then gets the clues needed for that area minus clues found.
        var shouldDisplayUnlockElements = nextArea != null &&
            areaLibrary.IsLocked(nextArea) &&
            areaLibrary.GemsToUnlock(nextArea) > 0;

        if (shouldDisplayUnlockElements)
        {
            var clues = MazeRunner.AreaLibrary.Instance.CluesToArea(nextArea);
            var remaining = clues - TotalCluesFound;
            cluesForNextLabel.SetParameter("VALUE", new UnlocalizedStringItem(remaining.ToString(), StringItem.Effect.NoEffect));
            unlockElements.SetActive(true);
        }
        else
        {
            unlockElements.SetActive(false);
        }
    }

    /// <summary>
    /// Picks the first available level with no wins; when none is found it falls back to the last
    /// available level.
    /// </summary>
    private MazeRunner.Level PreselectLevel(MazeRunner.Area area)
    {
        var level = area.FirstLevel;
        var playedLevels = new List<MazeRunner.Level>();

        foreach (var lvl in area.Levels)
        {
            if (IsLevelAvailable(area, lvl))
            {
                level = lvl;
                LevelData data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), lvl);

                if (data.numberOfWins == 0)
                {
                    break;
                }

                playedLevels.Add(lvl);
            }
        }

        // If the search ended on the area's last level and that level has been won, selection
        // moves to the first level, in area order, that still has clues left. Levels with 0, 2 and
        // 1 clues left pick the second. With no clues left anywhere, the last level stays.
        if (level == area.LastLevel && SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level).numberOfWins > 0)
        {
            var incompleteLevels = GetNextIncompleteLevelsInSameArea(area);
            if (incompleteLevels.Count > 0)
            {
                level = incompleteLevels[0];
            }
        }

        return level;
    }

    private List<MazeRunner.Level> GetNextIncompleteLevelsInSameArea(MazeRunner.Area area)
    {
        var list = new List<MazeRunner.Level>();

        foreach (var lvl in area.Levels)
        {
            if (GetCluesRemainingInLevel(lvl) > 0)
            {
                list.Add(lvl);
            }
        }

        return list;
    }

    private int GetCluesRemainingInLevel(MazeRunner.Level level)
    {
        var nClues = level.GetNumberOfObstaclesOfType(WalletHelper.CurrencyTypes.Clue);
        var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level);
        var nCluesFound = data.GetNumberOfObjectsPickedup<PickupClue>();
        // Clue obstacles placed in the level minus PickupClue pickups saved for it; 3 placed and 1
        // picked up leaves 2.
        return nClues - nCluesFound;
    }

    private void ClearTiles()
    {
        foreach (var tile in missionTiles)
        {
            Destroy(tile.Key.gameObject);
        }
        missionTiles.Clear();
    }

    private void InstantiateTiles(MazeRunner.Area area)
    {
        for (int i = 0; i < area.Levels.Length; i++)
        {
            var level = area.Levels[i];
            var tileObj = (GameObject)Instantiate(missionTilePrefab, Vector3.zero, Quaternion.identity);
            // Names tiles by three-digit sequence number, so level 7 becomes tile_007.
            tileObj.name = "tile_" + level.sequenceNumber.ToString("000");
            tileObj.transform.parent = missionGrid.transform;
            // Reset after parenting, because assigning a parent keeps the world scale and so
            // changes the local scale.
            tileObj.transform.localScale = Vector3.one;
            var tile = tileObj.GetComponentInChildren<MissionTile>();
            tile.Initialize(level);

            // The tile component is the key, so each tile maps back to its level for state setting
            // and animation.
            missionTiles.Add(tile, level);

            tile.onChecked += (state, lvl) => { OnLevelButtonToggled(state, lvl); };
        }
           
    }

    private void SetTileStates(MazeRunner.Area area, MazeRunner.Level animateLevel)
    {
        foreach (var tuple in missionTiles)
        {
            var tile = tuple.Key;
            var level = tuple.Value;

            // The animating level stays disabled here; it is enabled and selected only after its
            // lock fade finishes.
            if (IsLevelAvailable(area, level) && level != animateLevel)
            {
                if (level == SelectedLevel)
                {
                    tile.Select();
                }
            }
            else
            {
                tile.RequestDisable(this);
            }
        }

        if (animateLevel != null)
        {
            StartCoroutine(DoAnimateTile(animateLevel));
        }
    }

    private IEnumerator DoAnimateTile(MazeRunner.Level animateLevel)
    {
        MissionTile targetTile = null;
        foreach (var tuple in missionTiles)
        {
            if (tuple.Value == animateLevel)
            {
                targetTile = tuple.Key;
            }
        }

        // Waits for the lock fade, then enables the tile, plays the unlock sound and selects it,
        // which raises onLevelSelected a second time for this level.
        yield return targetTile.FadeLock(1f);

        targetTile.ReleaseDisable(this);

        AudioPlayer.Blast(unlockSound);

        SelectedLevel = animateLevel;
        targetTile.Select();
        
        targetTile.GetComponentInChildren<UIAnimationPlayer>().Play(true);
    }

    private void OnLevelButtonToggled(bool isChecked, MazeRunner.Level level)
    {
        if (isChecked)
        {
            SelectedLevel = level;
        }
    }

    private bool IsLevelAvailable(MazeRunner.Area area, MazeRunner.Level lvl)
    {
        // Every level is available once the next area is unlocked
        var nextArea = MazeRunner.AreaLibrary.Instance.NextArea(area);
        if (nextArea != null && !MazeRunner.AreaLibrary.Instance.IsLocked(nextArea))
        {
            return true;
        }

        // First level cannot be locked
        if (lvl == area.FirstLevel)
        {
            return true;
        }

        // If has no previous, it is not available
        var previousLvl = area.GetLevelWithSequenceNumber(lvl.sequenceNumber - 1);
        if (!previousLvl) return false;

        // If previous has not been completed, cannot be unlocked
        var prevLevelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), previousLvl);
        return prevLevelData.numberOfWins > 0;
    }
}
