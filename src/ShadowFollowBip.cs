/*
 * Turns this object each frame to face a smoothed point built from Math.Average of the two toe
 * bones, which are looked up once in Awake.
 */
using UnityEngine;

public class ShadowFollowBip : MonoBehaviour {

	Transform _trans;
	Transform trans {
		get {
			if (_trans == null)
				_trans = transform;
			return _trans;
		}
	}

	[SerializeField]
	BoneLookup boneLookup;
		
	Transform foot_r;
	Transform foot_l;

	Vector3 startPosition;
	Vector3 targetPos;

	protected void Awake () {
		foot_r = boneLookup.GetBone (BoneLookup.Bone.Toe_Right);
		foot_l = boneLookup.GetBone (BoneLookup.Bone.Toe_Left);
		Vector3 right = foot_r.position;
		Vector3 left = foot_l.position;
		// Seeding from the current toes avoids an initial swing from the origin.
		targetPos = Math.Average (right, left);
	}

	protected void LateUpdate () {
		Vector3 right = foot_r.position;
		Vector3 left = foot_l.position;
		Vector3 target = Math.Average (right, left);

		// Uses unscaled time so pausing does not stall the shadow. At 60 fps the lerp factor is
		// about 0.67.
		targetPos = Vector3.Lerp (targetPos, target, Time.unscaledDeltaTime * 40);

		trans.LookAt (targetPos, Vector3.up);
	}
}
