using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a footstep when a foot comes down on the ground, found by a short ray down from each foot;
/// silent while anything asks it to be.
/// </summary>
public class FootStepRayCastSystem : MonoBehaviour {

	[SerializeField] private BoneLookup bones;
	[SerializeField] private AudioAsset footStep;
	[SerializeField] private float reach = 0.1f;

	private readonly HashSet<object> disablers = new HashSet<object>();
	private bool leftDown, rightDown;

	public void RequestDisable(object requester) {
		disablers.Add(requester);
	}

	public void ReleaseDisable(object requester) {
		disablers.Remove(requester);
	}

	protected void Update() {
		if (disablers.Count == 0) {
			Step(BoneLookup.Bone.Foot_Left, ref leftDown);
			Step(BoneLookup.Bone.Foot_Right, ref rightDown);
		}
	}

	private void Step(BoneLookup.Bone bone, ref bool wasDown) {
		bool down = Physics.Raycast(bones.GetBone(bone).position, Vector3.down, reach);
		if (down && !wasDown) {
			AudioPlayer.Blast(footStep);
		}
		wasDown = down;
	}
}
