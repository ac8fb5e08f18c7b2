/*
 * Keeps the selected level and its saved level data in static properties, and reads or writes the
 * selected area through the current user's player data. As an initializer it falls back to the
 * inspector-assigned editorPlayLevel when no level was selected beforehand, and reports finished
 * at once.
 */
using System;
using UnityEngine;

// Stores the current level
public class LevelSelection : Initializer
{
	public static MazeRunner.Level currentLevel {get; private set;}
	public static LevelData currentLevelData {get; private set;}

    /// <summary>
    /// Loaded from SaveState on every access rather than cached.
    /// </summary>
    static PlayerData playerData {
        get {
            return SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
        }
    }

    public static MazeRunner.Area CurrentlySelectedArea {
        get {
            return playerData.SelectedArea;
        }
        set {
            playerData.SelectedArea = value;
        }
    }

    public static bool IsTimed {
        get {
            return currentLevel is MazeRunner.Level && currentLevel.type == MazeRunner.Level.Type.TIMED;
        }
    }

    /// <summary>
    /// With no level selected, both IsTutorial and IsRatingLevel report true; sequence number 0
    /// marks a tutorial.
    /// </summary>
    public static bool IsTutorial {
        get {
            return !(currentLevel is MazeRunner.Level) || currentLevel.sequenceNumber == 0;
        }
    }

    public static bool IsRatingLevel {
        get {
            return !(currentLevel is MazeRunner.Level) || currentLevel.isRatingLevel;
        }
    }

	public static void SelectLevel(MazeRunner.Level level)
	{
		currentLevel = level;
        currentLevelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level);
	}

	bool _finished;
	public override bool Finished
	{
		get {return _finished;}
	}

	public MazeRunner.Level _e;
	public MazeRunner.Level editorPlayLevel
	{
	    get { return _e; }
	    set { _e = value; }
	}

    public override Coroutine Initialize()
    {
	    if (currentLevel == null) {
	        SelectLevel(editorPlayLevel);
	    }
        _finished = true;
        return null;
    }

    /// <summary>
    /// Releases the current level's runtime data, then unloads assets no longer referenced.
    /// </summary>
    public static void Clear()
    {
        if (currentLevel is MazeRunner.Level)
        {
            currentLevel.ClearRuntimeData();
        }
        Resources.UnloadUnusedAssets();
    }

    public static void ResetAllData()
    {
        currentLevel = null;
        CurrentlySelectedArea = null;
    }
}
