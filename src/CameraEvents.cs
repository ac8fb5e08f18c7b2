using System;
using UnityEngine;

/// <summary>
/// Announces the camera's rendering steps, for code that draws on top of the rendered frame.
/// </summary>
public class CameraEvents : MonoBehaviour {

	public event Action onPostRender = () => { };

	protected void OnPostRender() {
		onPostRender();
	}
}
