/*
 * Records which obstacle ids in one level segment have been picked up, grouped by the pickup type
 * passed as the generic argument. LevelData creates one per segment, asks it whether an obstacle's
 * prefab should be disabled, and counts pickups per type across segments. It converts to a
 * hashtable of type keys mapping to id lists, and FromHashtable reads keys back as type names.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MazeRunner;

public class LevelSegmentData
{
    /// <summary>
    /// The same obstacle id may appear under several types.
    /// </summary>
    private readonly Dictionary<System.Type, HashSet<int>> pickedupObstacles = new Dictionary<System.Type,HashSet<int>>();

    public bool ShouldObstacleBeDisabled(int id, GameObject prefab)
    {
        foreach (KeyValuePair<System.Type, HashSet<int>> pair in pickedupObstacles)
        {
            if (pair.Value.Contains(id))
            {
                // An id is disabled only when the prefab has a component, active or inactive, of a
                // type the id was picked up as; an id recorded only for a type the prefab lacks
                // does not disable it.
                if (prefab.GetComponentInChildren(pair.Key, true) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool Pickup<T>(int id)
    {
        System.Type t = typeof(T);
        if (!pickedupObstacles.ContainsKey(t))
        {
            pickedupObstacles.Add(t, new HashSet<int>());
        }

        // HashSet.Add returns false for an id already in the set, so a second pickup of the same
        // obstacle is refused.
        if (!pickedupObstacles[t].Add(id))
        {
            Debug.LogError("The " + t.ToString() + " you just tried to pickup was allready pickedup, this should never be possible");
            return false;
        }
        return true;
    }

    public int GetNumberOfObjectsPickedup<T>()
    {
        System.Type t = typeof(T);
        if (!pickedupObstacles.ContainsKey(t))
        {
            return 0;
        }
        else
        {
            return pickedupObstacles[t].Count;
        }
    }

    public Hashtable ToHashtable()
    {
        Hashtable data = new Hashtable();
        foreach (KeyValuePair<System.Type, HashSet<int>> pair in pickedupObstacles)
        {
            ArrayList storedList = new ArrayList();
            // The key goes in as a System.Type; FromHashtable casts each key to string and
            // resolves it with Type.GetType, so keys must be type names by the time they are read
            // back.
            data.Add(pair.Key, storedList);
            foreach (int i in pair.Value)
            {
                storedList.Add(i);
            }
        }
        return data;
    }

    public static LevelSegmentData FromHashtable(Hashtable data)
    {
        LevelSegmentData levelSegmentData = new LevelSegmentData();

        foreach (DictionaryEntry kvp in data)
        {
            HashSet<int> hashSet = new HashSet<int>();
            levelSegmentData.pickedupObstacles.Add(System.Type.GetType((string)kvp.Key), hashSet);
            foreach (object storedId in (ArrayList)kvp.Value)
            {
                // Stored ids must arrive boxed as float and are truncated to int.
                hashSet.Add((int)((float)storedId));
            }
        }

        return levelSegmentData;
    }
}
