using UnityEngine;

/// <summary>
/// Counts time from its creation towards a duration; true while it runs. It counts game time,
/// or with unscaled set real time that goes on when the game's time scale is lowered or frozen.
/// A timer never set is one of no duration, already run out.
/// </summary>
public struct Timer {

	private readonly float start;
	private readonly bool unscaled;

	public float duration { get; private set; }

	public Timer(float duration, bool unscaled = false) {
		this.duration = duration;
		this.unscaled = unscaled;
		start = unscaled ? Time.unscaledTime : Time.time;
	}

	/// <summary>
	/// A game-time timer that has already run for the elapsed time.
	/// </summary>
	public Timer(float duration, float elapsed) : this(duration) {
		start = Now - elapsed;
	}

	private float Now { get { return unscaled ? Time.unscaledTime : Time.time; } }

	/// <summary>
	/// Time since the start; it keeps counting past the duration.
	/// </summary>
	public float time { get { return Now - start; } }

	public float remaining { get { return Mathf.Max(0, duration - time); } }

	public bool expired { get { return time >= duration; } }

	public float progress { get { return duration <= 0 ? 1 : Mathf.Clamp01(time / duration); } }

	public static implicit operator bool(Timer timer) {
		return !timer.expired;
	}
}
