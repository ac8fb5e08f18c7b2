/*
 * Holds one level's saved progress: try, win and death counters, a list of objectives with their
 * progress, and pickups grouped by segment. Pickups go to a LevelSegmentData per segment id, which
 * is created on the first pickup in that segment. ToHashtable writes the counters and objectives
 * under one-character string keys and each segment under its integer id. FromHashtable reverses
 * this by treating every key whose text parses as an int as a segment. Reset clears only the
 * pickups.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MazeRunner;
using Goods;

public class LevelData
{
    /// <summary>
    /// These keys share one table with the segment ids, so none of them may be text that parses as
    /// an integer.
    /// </summary>
    public const string NR_OF_TRIES_KEY = "#";
    public const string DEATH_COUNT_KEY = ">";
    public const string WIN_COUNT_KEY = "!";
    public const string OBJECTIVES_KEY = "?";

    /// <summary>
    /// Keys used inside each objective's own hashtable, not in the level table.
    /// </summary>
    public const string IDENTIFIER_ID = "+";
    public const string PROGRESS_ID = "-";

    [System.Serializable]
    public class ObjectiveData
    {
        public string identifier;
        /// <summary>
        /// A value of 1 or more counts as completed.
        /// </summary>
        public float progress;
        
        public ObjectiveData(string id, float progress)
        {
            this.identifier = id;
            this.progress = progress;
        }
    }

    /// <summary>
    /// Holds entries only for segments where something was picked up.
    /// </summary>
    private readonly Dictionary<int, LevelSegmentData> segmentData = new Dictionary<int,LevelSegmentData>();

    public Level level { get; private set; }
    public int numberOfTries { get; set; }
    public int numberOfWins { get; set; }
    public int deathCount { get; set; }
    public List<ObjectiveData> objectives { get; set; }

    public LevelData(Level level)
    {
        this.level = level;
        this.objectives = new List<ObjectiveData>();
    }

    /// <summary>
    /// Counters and objectives survive; only picked-up obstacles are forgotten, so they count as
    /// not picked up again.
    /// </summary>
    public void Reset()
    {
        this.segmentData.Clear();
    }

    public bool IsObjectiveCompleted(string id)
    {
        foreach (ObjectiveData data in objectives)
        {
            // With duplicate identifiers, only the first entry in the list is checked.
            if (data.identifier == id)
            {
                return data.progress >= 1;
            }
        }
        return false;
    }

    public void SetObjectiveCompleted(string id, bool to)
    {
        foreach (ObjectiveData data in objectives)
        {
            if (data.identifier == id)
            {
                // Progress is set to exactly 1 or 0, replacing any partial value.
                data.progress = (to ? 1 : 0);
                return;
            }
        }
        //objective misference, objective not found in the library, so add it, if you call SetObjectiveCompleted
        //you assume the objective is already in the library.
        objectives.Add(new ObjectiveData(id, (to ? 1 : 0)));
    }

    public int GetTotalNumberOfCluesAwarded()
    {
        // Each completed objective and each picked-up PickupClue is one clue: 2 completed
        // objectives and 3 clues give 5.
        return GetCompletedObjectiveCount() + GetNumberOfObjectsPickedup<PickupClue>();
    }

    public int GetCompletedObjectiveCount()
    {
        int numberOfCompletedObj = 0;
        foreach (ObjectiveData data in objectives)
        {
            if (data.progress >= 1)
            {
                numberOfCompletedObj++;
            }
        }
        return numberOfCompletedObj;
    }

    /// <summary>
    /// Returns the first incomplete objective in list order, or null when the list is empty or all
    /// are complete.
    /// </summary>
    public string GetUnfinishedObjective()
    {
        foreach (ObjectiveData data in objectives)
        {
            if (data.progress < 1)
            {
                return data.identifier;
            }
        }
        return null;
    }

    public bool ShouldObstacleBeDisabled(int segmentID, int obstacleID, GameObject prefab)
    {
        LevelSegmentData levelSegmentData = GetSegmentData(segmentID);
        // A segment with no record has had nothing picked up, so nothing in it is disabled.
        if (levelSegmentData == null) return false;
        else return levelSegmentData.ShouldObstacleBeDisabled(obstacleID, prefab);
    }

    public bool Pickup<T>(int segmentID, int obstacleID)
    {
        // Returns false when this obstacle id was already picked up as this type.
        return GetOrCreateSegmentData(segmentID).Pickup<T>(obstacleID);
    }

    public int GetNumberOfObjectsPickedup<T>()
    {
        int totalPickedUPObjs = 0;
        foreach (KeyValuePair<int, LevelSegmentData> pair in segmentData)
        {
            totalPickedUPObjs += pair.Value.GetNumberOfObjectsPickedup<T>();
        }
        return totalPickedUPObjs;
    }

    private LevelSegmentData GetOrCreateSegmentData(int id)
    {
        LevelSegmentData levelSegmentData = GetSegmentData(id);
        if (levelSegmentData == null)
        {
            levelSegmentData = new LevelSegmentData();
            segmentData.Add(id, levelSegmentData);
        }
        return levelSegmentData;
    }

    private LevelSegmentData GetSegmentData(int id)
    {
        LevelSegmentData levelSegmentData = null;
        segmentData.TryGetValue(id, out levelSegmentData);
        return levelSegmentData;
    }

    private void WriteObjectives(Hashtable data, string key)
    {
        if (objectives == null)
        {
            objectives = new List<ObjectiveData>();
        }

        ArrayList storedObjectives = new ArrayList();

        // The list is added first and filled afterwards; the table keeps the same list instance,
        // so the items still end up in it.
        data.Add(key, storedObjectives);

        foreach(ObjectiveData dataitem in objectives)
        {
            Hashtable objective = new Hashtable();

            objective.Add(IDENTIFIER_ID, dataitem.identifier);
            objective.Add(PROGRESS_ID, dataitem.progress);

            storedObjectives.Add(objective);
        }
    }

    private static List<ObjectiveData> ParseObjectives(Hashtable data, string key)
    {
        List<ObjectiveData> objectiveData = new List<ObjectiveData>();

        if (data.ContainsKey(key))
        {
            ArrayList objectives = (ArrayList)data[key];
            foreach (Hashtable objective in objectives)
            {
                float progress = 0;
                // Going through ToString lets this accept whatever numeric type the stored value
                // has; a failed parse leaves progress at 0.
                float.TryParse(objective[PROGRESS_ID].ToString(), out progress);
                objectiveData.Add(new ObjectiveData((string)objective[IDENTIFIER_ID], progress));
            }
        }

        return objectiveData;
    }

    public Hashtable ToHashtable()
    {
        Hashtable data = new Hashtable();
        data.Add(NR_OF_TRIES_KEY, numberOfTries);
        data.Add(DEATH_COUNT_KEY, deathCount);
        data.Add(WIN_COUNT_KEY, numberOfWins);
        WriteObjectives(data, OBJECTIVES_KEY);
        
        foreach (KeyValuePair<int,LevelSegmentData> pair in segmentData)
        {
            // The integer key keeps segments apart from the string keys above.
            data.Add(pair.Key, pair.Value.ToHashtable());
        }
        return data;
    }

    public static LevelData Create(Level level)
    {
        return new LevelData(level);
    }

    public static LevelData FromHashtable(Hashtable data, Level level)
    {
        LevelData levelData = new LevelData(level);

        // Stored counters must arrive boxed as float, since unboxing needs the exact type; the
        // value is then truncated to int.
        levelData.numberOfTries = data.ContainsKey(NR_OF_TRIES_KEY) ? (int)((float)data[NR_OF_TRIES_KEY]) : 0;
        levelData.deathCount = data.ContainsKey(DEATH_COUNT_KEY) ? (int)((float)data[DEATH_COUNT_KEY]) : 0;
        levelData.numberOfWins = data.ContainsKey(WIN_COUNT_KEY) ? (int)((float)data[WIN_COUNT_KEY]) : 0;
        
        levelData.objectives = ParseObjectives(data, OBJECTIVES_KEY);

        foreach (DictionaryEntry kvp in data)
        {
            int key = 0;
            // Keys such as "#" fail to parse and are skipped, while a key "3", string or int,
            // becomes segment 3.
            if (int.TryParse(kvp.Key.ToString(), out key))
            {
                levelData.segmentData.Add(key, LevelSegmentData.FromHashtable(kvp.Value as Hashtable));
            }
        }
        return levelData;
    }
}
