/*
 * Counts clue pickups: each RunnerClueEvent raises Value by one until Dispose unsubscribes the
 * handler.
 */
using System;

public class CluePickupTracker : Tracker<int>, IDisposable
{
	public CluePickupTracker()
	{
		GlobalEvents.Subscribe<RunnerClueEvent>( OnPickup );
	}

	public void Dispose()
	{
		GlobalEvents.Unsubscribe<RunnerClueEvent>( OnPickup );
	}

	void OnPickup( RunnerClueEvent evt )
	{
		++Value;
	}
}
