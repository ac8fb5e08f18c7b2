/*
 * Boost variant that raises RunnerBoostEvent and destroys itself without any animation.
 */
using MazeMovement;
using UnityEngine;

public class PickupBoostClock : PickupBoost
{
   	protected override void OnPickedUp()
    {
    	GlobalEvents.Invoke( new RunnerBoostEvent() );

    	Destroy(gameObject);
    }
}
