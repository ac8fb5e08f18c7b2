using UnityEngine;

/// <summary>
/// Where a runner stands in the runner display, and where the camera looks at it from: the whole
/// runner, or its head while it is renamed.
/// </summary>
public class CharacterAndCameraSpot : MonoBehaviour
{
	[SerializeField]
	private Transform cameraPosition;

	[SerializeField]
	private Transform cameraPositionHead;

	public Transform CameraPosition { get { return cameraPosition; } }
	public Transform CameraPositionHead { get { return cameraPositionHead; } }
}
