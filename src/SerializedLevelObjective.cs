/*
 * Non-generic subclass of SerializedType for LevelObjective, marked Serializable.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializedLevelObjective :SerializedType<LevelObjective> {
}
