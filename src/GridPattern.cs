/*
 * Lays pickups along the track in groups of groupSize points, each followed by groupSpacing empty
 * slots, and moves one lane at the end of every group cycle. The start lane and each lane step
 * come from a System.Random seeded by the stored seed, so a pattern gives the same layout until
 * NewSeed is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class GridPattern : PickupPattern
{
    public float spacing = 0.1f;
    public float endPos = 1f;
    public float beginPos = 0f;

    public float yOffset;
    public float width = 0.9f;
    public int lanes = 3;

    public int groupSpacing = 1;
    public int groupSize = 3;

    [SerializeField][HideInInspector]
    private int seed;
    public void NewSeed()
    {
        seed = Mathf.RoundToInt(UnityEngine.Random.value * int.MaxValue);
    }
    public override IEnumerable<Vector3> GetSpawnPoints()
    {
        float dist = endPos - beginPos;
        System.Random rnd = new System.Random(seed);
        int lane = Mathf.RoundToInt((float)rnd.NextDouble() * (lanes - 1));
        // Example: begin 0, end 1, spacing 0.1 gives items 9, so the loop visits 10 slots; with
        // group 3 and spacing 1, slots 0-2, 4-6 and 8-9 spawn, and the lane moves after slots 3
        // and 7.
        int items = Mathf.RoundToInt(dist / spacing - 1);

        for (int i = 0; i <= items; i++)
        {
            if (i % (groupSize + groupSpacing) < groupSize)
            {
                float progress = beginPos + spacing * i;
                // Maps the lane onto x from -width/2 to +width/2; with 3 lanes and width 0.9, lane
                // 1 sits at 0 and lane 2 at 0.45.
                yield return new Vector3((float)lane / (lanes - 1) * width - width * 0.5f, yOffset, progress);
            }
            if (i % (groupSize + groupSpacing) == groupSize + groupSpacing - 1)
            {
                // At either edge the lane steps inward; in between, a coin flip picks the
                // direction.
                if (lane <= 0)
                {
                    lane++;
                }
                else if (lane >= lanes - 1)
                {
                    lane--;
                }
                else
                {
                    lane += rnd.NextDouble() > 0.5 ? -1 : 1;
                }
            }
        }
    }
}
