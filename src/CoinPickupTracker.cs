/*
 * Counts coin pickups by incrementing Value on every RunnerCoinEvent until Dispose unsubscribes.
 */
using System;

public class CoinPickupTracker : Tracker<int>, IDisposable
{
    public CoinPickupTracker() {
        GlobalEvents.Subscribe<RunnerCoinEvent>( OnPickup );
    }

    public void Dispose() {
        GlobalEvents.Unsubscribe<RunnerCoinEvent>( OnPickup );
    }

    void OnPickup(RunnerCoinEvent evt) {
        ++Value;
    }
}
