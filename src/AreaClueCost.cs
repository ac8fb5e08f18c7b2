/*
 * Serializable pair of a per-level clue cost, defaulting to 4, and a flag for whether child areas
 * are included.
 */
using System;
using UnityEngine;

[Serializable]
public class AreaClueCost
{
    public bool includeChildAreas;
    public float perLevelClueCost = 4f;
    public AreaClueCost(float perLevelClueCost, bool includeChildAreas)
    {
        this.perLevelClueCost = perLevelClueCost;
        this.includeChildAreas = includeChildAreas;
    }
}
