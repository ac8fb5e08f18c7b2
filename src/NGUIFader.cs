using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the whole screen through a coloured overlay that lasts across scenes; each fade runs as a
/// coroutine that callers can wait on, and a new fade replaces the one running.
/// </summary>
public class NGUIFader : MonoBehaviour {

	private static NGUIFader instance;

	[SerializeField]
	private Color color = Color.black;

	private Coroutine fade;

	/// <summary>
	/// The overlay's current alpha: 1 hides the screen, 0 shows it.
	/// </summary>
	public static float alpha { get { return Instance.color.a; } }

	private static NGUIFader Instance {
		get {
			if (instance == null) {
				new GameObject("NGUIFader").AddComponent<NGUIFader>();
			}
			return instance;
		}
	}

	protected void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static Coroutine FadeAlpha(float alpha, float duration, bool ignoreTimeScale = false) {
		Color target = Instance.color;
		target.a = alpha;
		return FadeColor(target, duration, ignoreTimeScale, true);
	}

	/// <summary>
	/// Fades the overlay to the colour; without includeAlpha only the colour changes and the alpha
	/// stays as it is.
	/// </summary>
	public static Coroutine FadeColor(Color color, float duration, bool ignoreTimeScale, bool includeAlpha) {
		NGUIFader fader = Instance;
		if (!includeAlpha) {
			color.a = fader.color.a;
		}
		if (fader.fade != null) {
			fader.StopCoroutine(fader.fade);
		}
		fader.fade = fader.StartCoroutine(fader.Fade(color, duration, ignoreTimeScale));
		return fader.fade;
	}

	private IEnumerator Fade(Color target, float duration, bool ignoreTimeScale) {
		Color start = color;
		float elapsed = 0;
		while (elapsed < duration) {
			color = Color.Lerp(start, target, elapsed / duration);
			yield return null;
			elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		}
		color = target;
	}
}
