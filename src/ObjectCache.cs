/*
 * Keeps leaderboard sets under string keys, each stamped with the time it was last set or touched,
 * and holds at most CacheSize entries. Set inserts or refreshes an entry and then evicts entries
 * with the earliest timestamp until the cap holds. TryGet returns a value only while it is younger
 * than MaximumAge. A CacheSize of zero makes Set and TryGet report false without storing anything,
 * and a MaximumAge of zero or less disables expiry.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Object cache to store keyed values with an expiration time
/// </summary>
public class ObjectCache
{
	private class CacheEntry
	{
		public CacheEntry(UILeaderboard.CachedLeaderboardSet value)
		{
			Value = value;
			Timestamp = DateTime.Now;
		}

		public UILeaderboard.CachedLeaderboardSet Value { get; set; }

		public DateTime Timestamp { get; set; }
	}

	private Dictionary<string, CacheEntry> cache;

	public ObjectCache(int cacheSize, float maximumAge = 0f)
	{
		// Negative sizes are clamped to zero, which disables caching.
		this.CacheSize = UnityEngine.Mathf.Max(cacheSize, 0);
		this.MaximumAge = maximumAge;
        this.cache = new Dictionary<string, CacheEntry>(this.CacheSize);
	}

	/// <summary>
	/// Gets number of object to cache [0 = no caching]
	/// </summary>
	public int CacheSize { get; private set; }

	/// <summary>
	/// Gets maximum age of entry in seconds [0 = never expires]
	/// </summary>
	public float MaximumAge { get; private set; }

	public bool Set(string key, UILeaderboard.CachedLeaderboardSet value)
	{
		if (this.CacheSize > 0)
		{
			CacheEntry entry;
			bool updated = cache.TryGetValue(key, out entry);
			if (updated)
			{
				entry.Value = value;
				entry.Timestamp = DateTime.Now;
			}
			else
			{
				cache.Add(key, new CacheEntry(value));
			}

			// Example: with CacheSize 2 holding a and b, setting c leaves three entries, so the
			// entry with the earliest timestamp is removed.
			while (cache.Count > this.CacheSize)
			{
				RemoveOldest();
			}

			// True means a new key was added; false means an existing entry was refreshed.
			return !updated;
		}

		return false;
	}

	public bool TryGet(string key, out UILeaderboard.CachedLeaderboardSet value)
	{
		CacheEntry entry = null;
		// An entry is fresh when its timestamp is no earlier than now minus MaximumAge. With
		// MaximumAge 60, an entry set 61 seconds ago fails, but it stays stored.
		bool isValid = (this.CacheSize > 0) && cache.TryGetValue(key, out entry) &&
						(this.MaximumAge <= 0f || DateTime.Now - TimeSpan.FromSeconds(this.MaximumAge) <= entry.Timestamp);
		value = isValid ? entry.Value : null;
		return isValid;
	}

	/// <summary>
	/// Refreshing the timestamp extends the entry's life and moves it to the back of the eviction
	/// order.
	/// </summary>
	public bool Touch(string key)
	{
		CacheEntry entry;
		if (cache.TryGetValue(key, out entry))
		{
			entry.Timestamp = DateTime.Now;
			return true;
		}

		return false;
	}

	public bool Remove(string key)
	{
		return cache.Remove(key);
	}

	public void RemoveOldest()
	{
		if (cache.Count > 0)
		{
			string oldest = null;
			// Starting one day ahead lets any stored timestamp win the first comparison.
			DateTime timestamp = DateTime.Now.AddDays(1);
			foreach(var pair in cache)
			{
				if ((pair.Value.Timestamp) < timestamp)
				{
					oldest = pair.Key;
					timestamp = pair.Value.Timestamp;
				}
			}
			cache.Remove(oldest);
		}
	}

	public void Clear()
	{
		cache.Clear ();
	}
}
