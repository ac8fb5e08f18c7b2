/*
 * Adds no behaviour of its own: the slide has only the base class's show, hide and in/out
 * animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultScreenTopRunners : ResultScreenSlide {

	public override void InitializeSlide() {

	}

	protected override void OnEnable() {
		base.OnEnable();
	}

	protected override IEnumerator DoDisplay() {
		yield return null;
	}

	public override void SampleDisplayEnd() {

	}
}
