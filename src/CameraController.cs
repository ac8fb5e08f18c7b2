using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its camera after every frame's movement, passing the placing through its layers in order.
/// </summary>
public class CameraController : MonoBehaviour {

	public Camera camera;

	[SerializeField]
	private List<CameraLayer> layers = new List<CameraLayer>();

	protected void LateUpdate() {
		var p = new CameraPositioning { position = camera.transform.position, rotation = camera.transform.rotation, fieldOfView = camera.fieldOfView };
		foreach (CameraLayer layer in layers) {
			if (layer.enabled) {
				p = layer.Apply(p);
			}
		}
		camera.transform.position = p.position;
		camera.transform.rotation = p.rotation;
		camera.fieldOfView = p.fieldOfView;
	}
}
