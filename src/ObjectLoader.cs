using System;
using System.Collections.Generic;

/// <summary>
/// Objet loader/cache combo class
/// </summary>
public class ObjectLoader : ObjectCache
{
	public delegate void LoadingDelegate(string key, System.Action<UILeaderboard.CachedLeaderboardSet> callback);

	private LoadingDelegate singleLoader;
	private HashSet<string> loading = new HashSet<string>();

	/// <summary>
	/// No maximum age is passed, so cached values never expire.
	/// </summary>
	public ObjectLoader(int cacheSize, LoadingDelegate loader) : base(cacheSize)
	{
		this.singleLoader = loader;
	}

	/// <summary>
	/// Determines whether given key is loading
	/// </summary>
	public bool IsLoading(string key)
	{
		return loading.Contains(key);
	}

	/// <summary>
	/// Determines whether any key is loading
	/// </summary>
	public bool IsLoading()
	{
		return loading.Count > 0;
	}

	private void LoadNewValue(string key, System.Action<UILeaderboard.CachedLeaderboardSet> callback)
	{
		// A miss always calls singleLoader, even for a key already in flight; loading only feeds
		// IsLoading.
		loading.Add(key);
		singleLoader(key, (UILeaderboard.CachedLeaderboardSet value) =>
		{
			// Stored before loading is cleared and the callback runs, so the callback sees
			// IsLoading false and, when CacheSize > 0, the value cached.
			this.Set(key, value);
			loading.Remove(key);

			if (callback != null)
			{
				callback.Invoke(value);
			}
		});
	}

	public void Load(string key, System.Action<UILeaderboard.CachedLeaderboardSet> callback)
	{
		UILeaderboard.CachedLeaderboardSet value;
		if (this.TryGet(key, out value))
		{
			if (callback != null)
			{
				callback.Invoke(value);
			}
		}
		else
		{
			LoadNewValue(key, callback);
		}
	}

	public void Load(string[] keys, System.Action<UILeaderboard.CachedLeaderboardSet[]> callback)
	{
		UILeaderboard.CachedLeaderboardSet[] values = new UILeaderboard.CachedLeaderboardSet[keys.Length];
		// Keys load one after another and values keep key order; no keys gives an empty array at
		// once.
		LoadIterative(keys, values, 0, callback);
	}

	private void LoadIterative(string[] keys, UILeaderboard.CachedLeaderboardSet[] values, int index, System.Action<UILeaderboard.CachedLeaderboardSet[]> callback)
	{
		// Base Case: stop if no more elements in keys are in bounds
		if (index >= keys.Length)
		{
			if (callback != null)		// call callback when complete
			{
				callback(values);
			}
			return;
		}

		// Each result starts the next key, so a repeated key can hit the cache filled by its first
		// load.
		System.Action<UILeaderboard.CachedLeaderboardSet> returnHolder = (UILeaderboard.CachedLeaderboardSet value) => 
		{
			values[index] = value;

			LoadIterative (keys, values, index+1, callback);
		};

		UILeaderboard.CachedLeaderboardSet cached;
		if (this.TryGet(keys[index], out cached))
		{				
			// in the cached case, call immediately, then fire...
			returnHolder(cached);
		}
		else
		{
			// in the non-cached case, farm off to async code (LoadNewValue) which will return the value sometime later
			LoadNewValue(keys[index], returnHolder);
		}
	}
}
