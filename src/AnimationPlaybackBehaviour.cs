/*
 * Drives a child Animation from the player timing in PlayerTimedBehaviour. When the base class
 * reports the player in range, the clip starts part-way through, matched to how far the player
 * already is, and onActivate and onDone fire around its remaining playtime. Reset rewinds every
 * state and freezes it at speed zero until the next trigger.
 */
using System;
using System.Collections;
using UnityEngine;

public class AnimationPlaybackBehaviour : PlayerTimedBehaviour {

	protected Animation anim;
	protected AnimationProperties animProps;

	public event Action onActivate = new Action(() => {});
	public event Action onDone = new Action(() => {});

	private void Awake () {
		anim = GetComponentInChildren<Animation>();
		animProps = GetComponentInChildren<AnimationProperties>();
		if (anim != null) {
			// AlwaysAnimate keeps the clip advancing off-screen, so the animation stays in step
			// with the player.
			anim.cullingType = AnimationCullingType.AlwaysAnimate;
		}
	}

	protected virtual AnimationClip GetClip () {
		if(anim) {
			return anim.clip;
		}
		else {
			Debug.LogError("NO ANIMATION ON " + gameObject.name,gameObject);
			return null;
		}
	}

	protected void PlayClip ( float realPercentage ) {
		AnimationClip clip = GetClip();

		if( clip == null ) {
			return;
		}

		AnimationState state = anim[clip.name];
		state.normalizedTime = realPercentage;
		state.speed = animProps == null ? 1 : animProps.GetBaseSpeed(state.name);
		state.weight = 1f;
		state.enabled = true;
	}

	private IEnumerator WaitAndCallback( float startPercentage, float length ) {
		float realPercentage = CalculateRealPercentage(startPercentage, length);

		float realPercentageLeft = 1 - realPercentage;
		// Only the unplayed part of the clip is waited for; for example, a 2 s clip starting at
		// 0.25 waits 1.5 s before onDone.
		float waitTime = length * realPercentageLeft;
		
		onActivate();
		PlayClip(realPercentage);

		yield return new WaitForSeconds(waitTime);
		onDone();
	}

	protected override void OnReset () {
		base.OnReset ();
		if (anim != null) {
			anim.Rewind();
			foreach (AnimationState state in anim) {
				state.normalizedTime = 0;
				state.speed = 0;
				state.weight = 1f;
				state.enabled = true;
			}
		}
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Q) && data == null) {
			Debug.Log("missing data at: " + name, gameObject);
		}
	}

	protected override void OnPlayerInRange (float startPercentage) {
		AnimationClip clip = GetClip();

		if( clip == null ) {
			return;
		}
		StartCoroutine(WaitAndCallback(startPercentage, clip.length));
	}
}
