/*
 * After all Updates each frame, keeps the griever 4 units behind the runner along the runner's
 * forward direction, facing the same way. Following stops once the griever has stung the runner.
 * It also stops once a retreating griever is back in HangBack, so the griever stays where it was
 * left.
 */
using UnityEngine;
using MazeMovement;

/// <summary>
/// Handles the griever's positioning, relative to the runner.
/// </summary>
public class GrieverMovement : MonoBehaviour {
	#region Constants

	private const float DISTANCE_FROM_PLAYER = 4f;

	#endregion
	#region Game Inspector Variables

	[SerializeField] private GrieverController controller = null;

	#endregion
	#region Internal Variables

	private Transform trans;

	#endregion


	#region Entry Points
	
	private void Awake() {
		trans = transform;
	}

	#endregion

	#region Update Methods

	private void LateUpdate() {
		if(controller.Mode == GrieverController.GrieverMode.StungPlayer) {
			return;
		}

		if(controller.Retreating && controller.Mode == GrieverController.GrieverMode.HangBack) {
			return;
		}

		SetPosition();
	}

	// Sets the griever's position relative to the runner
	private void SetPosition() {
		var playerView = controller.PlayerView;
		if(playerView == null) {
			return;
		}

		var playerPos = playerView.data;
		trans.position = playerPos.position - playerPos.forward * DISTANCE_FROM_PLAYER;
		trans.forward = playerPos.forward;
	}
	
	#endregion
}
