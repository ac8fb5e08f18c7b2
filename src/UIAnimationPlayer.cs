using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a UIAnimation on the widgets below it, forward or backward, in real time, so that it runs
/// while the game's time is frozen. Play runs from where the animation stands to the end of the
/// current direction; rewinding puts it back where that play began, so the next Play runs it again.
/// </summary>
public class UIAnimationPlayer : MonoBehaviour {

	public enum PlayDirection {
		Forward,
		Backward,
	}

	[SerializeField]
	private UIAnimation clip = new UIAnimation();

	private PlayDirection direction = PlayDirection.Forward;

	/// <summary>
	/// Where the animation stands, from 0 (its beginning) to 1 (its end).
	/// </summary>
	private float position;

	public float duration { get { return clip.duration; } }

	public void SetPlayDirection(PlayDirection playDirection) {
		direction = playDirection;
	}

	public void ReplaceAnimation(UIAnimation replacement) {
		clip = replacement;
	}

	public Coroutine Play(bool rewindWhenFinished = false) {
		StopAllCoroutines();
		return StartCoroutine(DoPlay(rewindWhenFinished));
	}

	public void SampleBegin() {
		Sample(0f);
	}

	public void SampleEnd() {
		Sample(1f);
	}

	private IEnumerator DoPlay(bool rewindWhenFinished) {
		float start = position;
		float end = direction == PlayDirection.Forward ? 1f : 0f;
		while (position != end) {
			Sample(clip.duration <= 0 ? end : Mathf.MoveTowards(position, end, Time.unscaledDeltaTime / clip.duration));
			yield return null;
		}
		Sample(end);
		if (rewindWhenFinished) {
			position = start;
		}
	}

	private void Sample(float at) {
		position = at;
		float alpha = Mathf.Lerp(clip.alphaFrom, clip.alphaTo, at);
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true)) {
			widget.alpha = alpha;
		}
	}
}
