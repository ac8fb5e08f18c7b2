/*
 * Gem pickup that may remove itself one frame after starting; when collected it raises
 * RunnerGemEvent, plays the gem animation and records the pickup in its parent obstacle's level
 * data.
 */
using System;
using System.Collections;
using UnityEngine;

public class PickupGem : Pickup
{
    IEnumerator Start()
    {
        yield return null;
        RuntimeObstacleData obstacleData = transform.GetComponentInParents<RuntimeObstacleData>();
        if (obstacleData != null)
        {
            // Seeding from segment and obstacle IDs makes the removal roll repeatable for the same
            // obstacle; segment 3, obstacle 7 gives seed 3007.
            int seed = obstacleData.segmentID * 1000 + obstacleData.obstacleID;
            System.Random rand = new System.Random(seed);
            float next = (float)rand.NextDouble();
            if (next < MazeRunner.GameCore.GEM_REDUCTION_FRACTION)
            {
                Destroy(gameObject);
            }
        }
    }

    protected override void OnPickedUp()
    {
        GlobalEvents.Invoke(new RunnerGemEvent());

        Hierarchy.GetComponentWithTag<ResourceAnimation>("Singletons").Play(
            transform, PickupAnimationType.Gem);

        RuntimeObstacleData data;
        if ((data = transform.GetComponentInParents<RuntimeObstacleData>()) != null)
        {
            if (data.levelData != null) data.levelData.Pickup<PickupGem>(data.segmentID, data.obstacleID);
        }
    }
}
