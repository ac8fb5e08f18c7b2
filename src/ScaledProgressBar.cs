using UnityEngine;

/// <summary>
/// A progress bar shown by scaling its bar along x, from empty at 0 to full at 1.
/// </summary>
public class ScaledProgressBar : MonoBehaviour {

	[SerializeField] private Transform bar;

	/// <summary>
	/// Shows the progress at once.
	/// </summary>
	public void Force(float progress) {
		Vector3 scale = bar.localScale;
		scale.x = Mathf.Clamp01(progress);
		bar.localScale = scale;
	}
}
