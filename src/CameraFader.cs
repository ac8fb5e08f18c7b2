using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades what a kind of camera shows to black and back; the fade of each kind is kept as its alpha.
/// </summary>
public static class CameraFader {

	public enum Type {
		Game,
	}

	private static readonly Dictionary<Type, float> alphas = new Dictionary<Type, float>();

	private static float Alpha(Type type) {
		float alpha;
		return alphas.TryGetValue(type, out alpha) ? alpha : 0f;
	}

	public static Coroutine Fade(Type type, float alpha, float duration) {
		return Coroutines.Run(FadeImpl(type, alpha, duration));
	}

	private static IEnumerator FadeImpl(Type type, float alpha, float duration) {
		float start = Alpha(type);
		var t = new Timer(duration, true);
		while (t) {
			alphas[type] = Mathf.Lerp(start, alpha, t.progress);
			yield return null;
		}
		alphas[type] = alpha;
	}
}
