using System;

/// <summary>
/// A short animation of the widgets below a UIAnimationPlayer: their alpha goes from one value to
/// another over the duration.
/// </summary>
[Serializable]
public class UIAnimation {

	public float duration = 0.5f;
	public float alphaFrom = 0f;
	public float alphaTo = 1f;
}
