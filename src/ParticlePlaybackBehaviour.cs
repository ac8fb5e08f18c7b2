/*
 * When the player comes in range, plays every child ParticleSystem and an optional sound, then
 * raises onDone after the longest system duration; the start percentage is ignored.
 */
using System;
using System.Collections;
using UnityEngine;

public class ParticlePlaybackBehaviour : PlayerTimedBehaviour {

	protected ParticleSystem[] particles;

	[SerializeField]
	private AudioAsset soundEffect;

	public event Action onActivate = new Action(() => {});
	public event Action onDone = new Action(() => {});

	protected void Awake () {
		particles = GetComponentsInChildren<ParticleSystem>();
	}

	private IEnumerator WaitAndCallback() {
		onActivate();
		float waitTime = 0;
		foreach (var particle in particles) {
			particle.Play();
			// The wait is the largest duration, for example 2 s for systems lasting 1.5 s and 2 s.
			waitTime = Mathf.Max(waitTime, particle.duration);
		}

		if (soundEffect != null) {
			AudioPlayer.Blast(soundEffect, transform.position);
		}

		yield return new WaitForSeconds(waitTime);
		onDone();
	}

	protected override void OnPlayerInRange ( float startPercentage ) {
		if (particles == null) {
			return;
		}
		StartCoroutine(WaitAndCallback());
	}
}
