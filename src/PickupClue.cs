/*
 * Clue pickup that, when collected, raises RunnerClueEvent, plays the clue animation and registers
 * the clue with ClueBookKeeper for its parent obstacle's level. It also picks a weighted random
 * alternative prefab while avoiding the previous pick. The previous pick is a static field shared
 * by every PickupClue, and ResetPool clears it.
 */
using System;
using MazeMovement;
using System.Collections.Generic;
using UnityEngine;

public class PickupClue : Pickup
{
    static GameObject lastSelection;

	[Serializable]
    private class AlternativeWeight
    {
        [SerializeField]
        public GameObject gameObject;
        [SerializeField]
        public float _weight = 1;

        public float weight
        {
            get { return _weight; }
        }
    }

    [SerializeField]
    private List<AlternativeWeight> alternativePickups = new List<AlternativeWeight>();

    public int clueIdentifier{get;set;}

    public static void ResetPool()
    {
        lastSelection = null;
    }

    private static AlternativeWeight WeightedRandom(List<AlternativeWeight> weights, System.Random rnd)
    {
        float totalProb = 0f;
        foreach (AlternativeWeight w in weights)
        {  
            totalProb += w.weight;
        }

        // Example: weights 1 and 3 give a total of 4; a draw of 2.5 exceeds 1, becomes 1.5 and
        // falls within 3, so the second entry is chosen. An empty list returns null.
        float number = (float)rnd.NextDouble() * totalProb;
        AlternativeWeight last = null;
        foreach (AlternativeWeight w in weights)
        {
          if (number <= w.weight) //found it!
            return w;

          number -= w.weight;
          last = w;
        }
        return last;
    }

    public GameObject GetRandomAlternative(System.Random rnd)
    {
        //this is so there are no repeats
        float lastWeight = 0f;
        AlternativeWeight lastSelected = null;
        foreach (AlternativeWeight w in alternativePickups)
        {  
            // The previous pick's weight is zeroed for this draw so it takes no share of the
            // total.
            if (w.gameObject == lastSelection)
            {
                lastWeight = w.weight;
                lastSelected = w;
                w._weight = 0f;
            }
        }

        lastSelection = WeightedRandom(alternativePickups, rnd).gameObject;

        if (lastSelected != null)
        {
            // Restores the zeroed weight so the next draw treats that entry normally again.
            lastSelected._weight = lastWeight;
        }

        return lastSelection;
    }

    protected override void OnPickedUp()
    {
        GlobalEvents.Invoke(new RunnerClueEvent());

        Hierarchy.GetComponentWithTag<ResourceAnimation>("Singletons").Play(
            transform, PickupAnimationType.Clue);
    
        RuntimeObstacleData data;

        // Only clues under an obstacle with level data are registered with the book keeper.
        if ((data = transform.GetComponentInParents<RuntimeObstacleData>()) != null)
        {
            if (data.levelData != null) ClueBookKeeper.Instance.SubscribeClue(
                data.levelData, -1, data.obstacleSpecificID);
        }
    }
}
