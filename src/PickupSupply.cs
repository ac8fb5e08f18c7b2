/*
 * Supply pickup that destroys itself on enable unless the gather-herbs objective is active; when
 * collected it raises PickupHerbEvent and plays the clue animation.
 */
using MazeMovement;
using UnityEngine;

public class PickupSupply : Pickup
{
    void OnEnable()
    {
        if(!GatherHerbsObjective.IsActive)
        {
            Destroy(gameObject);
        }
    }

	protected override void OnPickedUp()
	{
		GlobalEvents.Invoke(new PickupHerbEvent());

		Hierarchy.GetComponentWithTag<ResourceAnimation>("Singletons").Play(transform, PickupAnimationType.Clue);
	}
}
