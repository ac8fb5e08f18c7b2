/*
 * After the main camera renders, draws a tinted quad on the lane the controller's IndicatorLane
 * marks. The quad sits on the runner's current path at the runner's path time. It is shifted
 * sideways by the lane offset and lifted 0.1 off the ground. Its alpha rises at fadeSpeed per
 * second and drops to zero at once when no lane is marked.
 */
using UnityEngine;
using MazeMovement;

public class GrieverIndicator : MonoBehaviour {
	#region Game Inspector Variables
	
	[SerializeField] private GrieverController controller = null;
	[SerializeField] private Material material = null;
	[SerializeField] private Color color = Color.red;
	[SerializeField] private Vector2 size = new Vector2(1, 2);
	[SerializeField] private float fadeSpeed = 2f;

	#endregion

	private CameraEvents events;
	private float alpha;

	#region Entry Points
	
	protected void Awake() {
		events = Hierarchy.GetComponentWithTag<CameraEvents>("MainCamera");
		events.onPostRender += OnPostRender;
	}
	
	#endregion

	#region Event Handlers

	private void OnPostRender() {
		if(controller.IndicatorLane == null) {
			alpha = 0;
		}
		else {
			alpha = Mathf.MoveTowards(alpha, 1, fadeSpeed * Time.deltaTime);
			var path = controller.PlayerView.currentPath;
			float pathTime = controller.PlayerView.currentPathTime;
			Vector3 direction = path.GetDirection(pathTime);
			// Crossing up with the path direction gives the horizontal axis across the path, along
			// which the lane offset is applied.
			Vector3 secondaryDir = Vector3.Cross(Vector3.up, direction);
			Vector3 position = path.GetPosition(pathTime) + secondaryDir * controller.IndicatorLane.Value.offset;

			material.SetPass(0);
			// Facing along -direction turns the quad back toward the runner. The inspector
			// colour's alpha is scaled by the current fade.
			GLUtils.DrawQuad(position + Vector3.up * 0.1f, -direction, size, new Color(color.r, color.g, color.b, color.a * alpha));
		}
	}

	#endregion

	protected void OnDestroy() {
		if(events != null) {
			events.onPostRender -= OnPostRender;
		}
	}
}
