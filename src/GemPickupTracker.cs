/*
 * Counts gem pickups, adding one to Value per RunnerGemEvent until Dispose.
 */
using System;

public class GemPickupTracker : Tracker<int>, IDisposable
{
    public GemPickupTracker() {
        GlobalEvents.Subscribe<RunnerGemEvent>( OnPickup );
    }

	public void Dispose() {
		GlobalEvents.Unsubscribe<RunnerGemEvent>( OnPickup );
	}

	void OnPickup(RunnerGemEvent evt) {
		++Value;
	}
}
