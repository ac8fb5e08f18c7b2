/*
 * Boost pickup that raises RunnerBoostEvent and plays the shared boost animation at its position.
 */
using MazeMovement;
using UnityEngine;

public class PickupBoost : Pickup
{
   	protected override void OnPickedUp()
    {
    	GlobalEvents.Invoke( new RunnerBoostEvent() );

    	Hierarchy.GetComponentWithTag<ResourceAnimation>("Singletons").Play(transform, PickupAnimationType.Boost);
    }
}
