using System;
using UnityEngine;

/// <summary>
/// Per-clip settings of a character's animation: how long a clip takes to fade in and the speed it
/// plays at normally. Clips not listed fade in over the default time at speed 1.
/// </summary>
public class AnimationProperties : MonoBehaviour {

	[Serializable]
	public class ClipProperties {
		public string name;
		public float fadeInTime = 0.1f;
		public float baseSpeed = 1f;
	}

	[SerializeField] private ClipProperties[] clips = new ClipProperties[0];
	[SerializeField] private float defaultFadeInTime = 0.1f;

	private ClipProperties Find(string clip) {
		return Array.Find(clips, c => c.name == clip);
	}

	public float GetFadeInTime(string clip) {
		ClipProperties found = Find(clip);
		return found == null ? defaultFadeInTime : found.fadeInTime;
	}

	public float GetBaseSpeed(string clip) {
		ClipProperties found = Find(clip);
		return found == null ? 1f : found.baseSpeed;
	}

	/// <summary>
	/// Plays the clip at its normal speed times the multiplier.
	/// </summary>
	public void MultiplyAnimSpeed(float multiplier, string clip) {
		GetComponentInChildren<Animation>()[clip].speed = GetBaseSpeed(clip) * multiplier;
	}
}
