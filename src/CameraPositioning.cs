using UnityEngine;

/// <summary>
/// Where a camera is, where it looks and how wide it sees.
/// </summary>
public struct CameraPositioning {
	public Vector3 position;
	public Quaternion rotation;
	public float fieldOfView;
}
