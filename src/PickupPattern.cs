/*
 * Abstract asset whose subclasses yield pickup spawn positions through GetSpawnPoints; each
 * pattern also serializes hidden view settings for angles, perspective, roll and zoom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class PickupPattern : ScriptableObject
{
    [SerializeField] [HideInInspector]
    public float yAngle;
    [SerializeField] [HideInInspector]
    public bool perspective;
    [HideInInspector][SerializeField]
    public float xAngle = 90;
    [HideInInspector][SerializeField]
    public float roll = 90;
    [SerializeField][HideInInspector]
    public float zoom = 0.5f;

    public abstract IEnumerable<Vector3> GetSpawnPoints();
}
