/*
 * Swaps an obstacle's animation set when a switch fires. Clips are chosen by a TriggerState,
 * neutral, green or red, read from ITriggerStateData until a SwitchTriggeredEvent overrides it. A
 * switch whose time is at least the player's time distance here cross-fades to the new state's
 * clips, but only if one of the current clips is running.
 */
using System;
using UnityEngine;
using MazeRunner;

public class TriggeredObstacleBehaviour : ObstacleBehaviour {
	[SerializeField]
	private AnimationClip[] neutralClips;
	[SerializeField]
	private AnimationClip[] greenClips;
	[SerializeField]
	private AnimationClip[] redClips;
	
	private Animation anim;
	
	private TriggerState? overrideState = null;

	private void OnEnable() {
		anim = GetComponentInChildren<Animation>();

		GlobalEvents.Subscribe<SwitchTriggeredEvent>(OnSwitch, false);
	}

	private void OnDisable() {
		GlobalEvents.Unsubscribe<SwitchTriggeredEvent>(OnSwitch);
	}
	
	private void OnSwitch(SwitchTriggeredEvent evt) {
		if (isInitialized == false) {
			return;
		}

		if (evt.time >= GetDependencyData<ITimedBehaviourData>().playerTimeDistance) {
			var clips = GetClips();

			var play = false;
			
			foreach (var clip in clips) {
				var state = anim[clip.name];
				
				// A clip counts as running when its speed is above zero; reset sets speeds to
				// zero, so an obstacle never started plays nothing on a switch, though it still
				// takes the new state.
				play = play || state.speed > 0;
			}
			
			overrideState = evt.state;
			
			if (play) {
				clips = GetClips();
				for (int i = 0; i < clips.Length; i++) {
					AnimationState state = anim[clips[i].name];
					if (i == 0) {
						// The first clip cross-fades in over half a second and the rest queue
						// after it, so clips A, B, C play in that order.
						anim.CrossFade(state.name, 0.5f);
					}
					else {
						anim.CrossFadeQueued(state.name, 0.5f);
					}
				}
			}
			else {
				Debug.Log("No play clipzors ");
			}
		}
	}
	
	protected override void OnReset () {
		if (GetDependencyData<ITriggerStateData>().triggerAllowReset) {
			anim.Rewind ();
			foreach (AnimationState state in anim) {
				state.normalizedTime = 0;
				state.speed = 0;
				state.weight = 1f;
				state.enabled = true;
			}
		}
	}
	
	protected override void RegisterDataDependencies() {
		RegisterDependency<ITriggerStateData>();
		RegisterDependency<ITimedBehaviourData>();
	}
	
	protected AnimationClip GetClip () {
		var clips = GetClips();
		if(clips.Length >= 1) {
			return clips[0];
		}
		
		return null;
	}
	
	protected AnimationClip[] GetClips () {
		var state = overrideState.HasValue ? overrideState.Value : GetDependencyData<ITriggerStateData>().triggerState;
		
		switch(state) {
		case TriggerState.neutral:
			return neutralClips;
		case TriggerState.green:
			return greenClips;
		case TriggerState.red:
			return redClips;
		}
		Debug.LogError("Unknown state in TriggerdObstacle! This should never happen!");
		return null;
	}
}
