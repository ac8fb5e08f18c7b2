/*
 * Counts boost pickups by adding one to Value on each RunnerBoostEvent until Dispose removes the
 * subscription.
 */
using System;

public class BoostPickupTracker : Tracker<int>, IDisposable
{
    public BoostPickupTracker() {
        GlobalEvents.Subscribe<RunnerBoostEvent>( OnPickup );
    }

    public void Dispose() {
        GlobalEvents.Unsubscribe<RunnerBoostEvent>( OnPickup );
    }

    void OnPickup(RunnerBoostEvent evt) {
        ++Value;
    }
}
