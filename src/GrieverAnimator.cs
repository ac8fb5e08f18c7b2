/*
 * Answers the griever controller's events with one-shot animation clips and, between them,
 * cross-fades the looping run clip that matches the controller's mode. Start subscribes one
 * handler to each controller event. Each handler starts a coroutine for its clip and returns it,
 * so the controller can wait on it. Update hands control back to the mode loop only after a clip's
 * coroutine clears playingOneShot at its fade-out.
 */
using UnityEngine;
using System;
using System.Collections;
using MazeMovement;

public class GrieverAnimator:MonoBehaviour {
	#region Game Inspector Variables

	[SerializeField] private GrieverController controller = null;
	[SerializeField] private Animation animation = null;
	
	#endregion

	#region Internal Variables

	// True while a one-shot clip plays up to its fade-out (a sting's until the next clip), which the
	// mode loop must not cut short.
	private bool playingOneShot;

	#endregion
	
	#region Entry Points

	protected void Start () {
		// Attack gets a quicker fade-out of 0.15. Every other mode, HangBack or StungPlayer, gets
		// the slow-down clip with the default 0.3 fade-in and fade-out.
		controller.SwitchMode += mode => {
			switch(mode) {
				case GrieverController.GrieverMode.Attack:
					return PlayAnimation("Run_Forward_Transition", 0.3f, 0.15f);
				default:
					return PlayAnimation("Run_SlowDown_Transition");
			}
		};

		// Lane ids -1, 0 and 1 pick the left, mid and right clips. Any other id throws instead of
		// returning a clip to wait on.
		controller.Strike += lane => {
			switch(lane.id) {
				case -1:
					return PlayAnimation("Strike_Left", 0.1f, 0.27f);
				case 0:
					return PlayAnimation("Strike_Mid", 0.1f, 0.25f);
				case 1:
					return PlayAnimation("Strike_Right", 0.1f, 0.25f);
				default:
					throw new ArgumentException("No strike animation for lane: " + lane);
			}
		};

		// These calls pass doFadeOut false, so the flag stays set after the clip and the mode loop
		// can't cut in before the miss or kill clip. With a fade-out of 0, the returned coroutine
		// lasts to the clip's end.
		controller.StingBegin += lane => {
			switch(lane.id) {
				case -1:
					return PlayAnimation("Sting_Left", 0.2f, 0, false);
				case 0:
					return PlayAnimation("Sting_Mid", 0.2f, 0, false);
				case 1:
					return PlayAnimation("Sting_Right", 0.2f, 0, false);
				default:
					throw new ArgumentException("No sting-begin animation for lane: " + lane);
			}
		};

		// The fade-in is zero because the controller dispatches StingMiss only after waiting on
		// the sting-begin clip.
		controller.StingMiss += lane => {
			switch(lane.id) {
				case -1:
					return PlayAnimation("Sting_Missed_Left", 0, 0.25f);
				case 0:
					return PlayAnimation("Sting_Missed_Mid", 0, 0.25f);
				case 1:
					return PlayAnimation("Sting_Missed_Right", 0, 0.25f);
				default:
					throw new ArgumentException("No sting-miss animation for lane: " + lane);
			}
		};

		// Kill clips neither fade in nor fade out. Because they also leave the flag set, the mode
		// loop stays off after a kill.
		controller.StingKill += lane => {
			switch(lane.id) {
				case -1:
					return PlayAnimation("Sting_Left_Kill", 0, 0, false);
				case 0:
					return PlayAnimation("Sting_Mid_Kill", 0, 0, false);
				case 1:
					return PlayAnimation("Sting_Right_Kill", 0, 0, false);
				default:
					throw new ArgumentException("No sting-kill animation for lane: " + lane);
			}
		};
	}

	#endregion

	/// <summary>
	/// Runs every frame, so the mode loop keeps cross-fading back in once a one-shot clip has
	/// ended; while one plays, the loop waits for its fade-out.
	/// </summary>
	protected void Update() {
		if(playingOneShot) {
			return;
		}
		switch(controller.Mode) {
			case GrieverController.GrieverMode.HangBack:
				animation.CrossFade("Run_InBack_Loop", 0.5f);
				break;

			case GrieverController.GrieverMode.Attack:
				animation.CrossFade("Run_TailUp_Loop", 0.5f);
				break;
		}
	}

	private YieldInstruction PlayAnimation(string animName, float fadeInTime = 0.3f, float fadeOutTime = 0.3f, bool doFadeOut = true) {
		return StartCoroutine(DoPlayAnimation(animName, fadeInTime, fadeOutTime, doFadeOut));
	}

	private IEnumerator DoPlayAnimation(string animName, float fadeInTime, float fadeOutTime, bool doFadeOut) {
		playingOneShot = true;
		// Rewinding makes a replayed clip start at time zero. Without it, time could already be
		// past the threshold and the wait below would end at once.
		animation.Rewind(animName);
		animation.CrossFade(animName, fadeInTime);
		// Waits until the clip is fadeOutTime short of its length. For example, Strike_Left with
		// 0.27 on a 1.0 s clip stops waiting at 0.73 s.
		while(animation[animName].time < animation[animName].length - fadeOutTime) {
			yield return null;
		}
		if(doFadeOut) {
			// The flag is cleared before blending out, so Update's cross-fade to the run loop
			// overlaps the fade-out.
			playingOneShot = false;
			animation.Blend(animName, 0f, fadeOutTime);
			if(fadeOutTime > 0) {
				// A caller that yields on this coroutine waits through the fade-out too. There is
				// no wait when the fade-out is zero.
				yield return new WaitForSeconds(fadeOutTime);
			}
		}
	}
}
