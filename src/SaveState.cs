/*
 * Maps player data, per-level data and daily progress to keys of the form sv_user_id in
 * SaveImplementation. Player data and each level's data are kept in static fields after the first
 * load, so later loads return the same objects until ResetAllData clears them. Saves only hand
 * Hashtables to SaveImplementation.Set and never call Save, so they persist only after a later
 * SaveImplementation.Save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SaveState 
{
	private const string DEFAULT_USER_ID = "usrid";
	private static PlayerData playerData = null;
	private static Dictionary<MazeRunner.Level, LevelData> levelDataMap = new Dictionary<MazeRunner.Level, LevelData>();
	
	public struct DailyProgress {
		public readonly int time;
		public readonly int progress;
		public readonly int claimTime;
		public DailyProgress(int t, int p, int c){
			time = t;
			progress = p;
			claimTime = c;
		}
		/// <summary>
		/// A zero time marks progress that was never saved.
		/// </summary>
		public bool valid {get { return time != 0; }}
	}
	
	//-------------------------------------------------------------------------------------- User specific operations
	
	private static string GetUserKey(string userID, string keyID)
	{
		// Example: user usrid with key pd gives sv_usrid_pd.
		return "sv_"+userID+"_"+keyID;
	}
	
	public static string GetCurrentUserID()
	{
		return DEFAULT_USER_ID;
	}

	public static void ResetAllData()
	{
		playerData = null;
		levelDataMap = new Dictionary<MazeRunner.Level, LevelData>();
	}

	#region LevelData
	
	public static void SaveLevelData(string userID, MazeRunner.Level level)
	{
		// Saves the cached instance when present so its in-memory changes are written. Otherwise
		// LoadLevelData first loads or creates the instance and caches it.
		if(levelDataMap.ContainsKey(level)){
			SaveLevelData(userID, levelDataMap[level]);
		} else {
			SaveLevelData(userID, LoadLevelData(userID, level));
		}
	}

	public static void SaveLevelData(string userID, LevelData levelData)
	{
	    string userKey = GetUserKey(userID, levelData.level.identifier);
		Hashtable json = levelData.ToHashtable();
		
		SaveImplementation.Set(userKey, json);
	}

	public static LevelData LoadLevelData(string userID, MazeRunner.Level level)
	{
		if(levelDataMap.ContainsKey(level)){
			return levelDataMap[level];
		}

		LevelData levelData = null;
		string userKey = GetUserKey(userID, level.identifier);
		
		// A missing key yields null here, which creates a fresh LevelData and saves it at once.
		Hashtable lvlData = (Hashtable)SaveImplementation.Get(userKey);
		if(lvlData != null){
			levelData = LevelData.FromHashtable(lvlData, level);
		} else {
			levelData = LevelData.Create(level);
			SaveLevelData(userID, levelData);
		}
		
		// Both paths cache the result, so later loads of this level skip storage.
		levelDataMap.Add(level, levelData);
		return levelData;
		
	}
	#endregion

	#region PlayerData
	
	public static PlayerData LoadPlayerData(string userID)
	{
		// Once loaded, the cached PlayerData is returned whatever userID is passed.
		if(SaveState.playerData != null) {
			return SaveState.playerData;
		}
		
		string userKey = GetUserKey(userID, "pd");
		
		Hashtable playerData = (Hashtable)SaveImplementation.Get(userKey, new Hashtable());
		
		SaveState.playerData = PlayerData.Create(playerData);

		return SaveState.playerData;
	}
	
	public static void SavePlayerData(string userID)
	{
		// Relies on LoadPlayerData having filled the cache first.
		SavePlayerData(userID, playerData);
	}
	
	private static void SavePlayerData(string userID, PlayerData playerData)
	{
	    string userKey = GetUserKey(userID, "pd");
		Hashtable json = playerData.ToHashtable();
		
		SaveImplementation.Set(userKey, json);	
	}
	
	#endregion
	#region PlayerTime
	
	public static DailyProgress LoadPlayerTime(string userID)
	{
	    string userKey = GetUserKey(userID, "pt");
		
		ArrayList timeData = (ArrayList)SaveImplementation.Get(userKey, new ArrayList());
		// Any list that does not have exactly three elements counts as no saved progress and
		// yields time 0.
		if(timeData.Count != 3)	return new DailyProgress(0, 0, -10000);
		
		// These casts must match what SavePlayerTime writes: strings for both times and a float
		// for progress.
		int time = int.Parse((string)timeData[0]);
		int progress = (int)(float)timeData[1];
		int claimTime = int.Parse((string)timeData[2]);
		return new DailyProgress(time, progress, claimTime);
	}
	
	public static void SavePlayerTime(string userID, DailyProgress time)
	{
		string userKey = GetUserKey(userID, "pt");
		// Example: time 120, progress 3 and claim 90 are stored as ["120", 3.0, "90"].
		SaveImplementation.Set(userKey, new ArrayList(){time.time.ToString(), (float)time.progress, time.claimTime.ToString()});
	}
	
	#endregion
}
