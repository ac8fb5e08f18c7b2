/*
 * Serializable spawn data holding a single local-space position.
 */
using UnityEngine;

[System.Serializable]
public class SegmentSpawnData {
	public Vector3 localPosition;
	public SegmentSpawnData(Vector3 localPosition)
	{
		this.localPosition = localPosition;
	}
}
