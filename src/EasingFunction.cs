using System;

/// <summary>
/// Shapes a movement's progress (0 to 1) so that it starts or ends slowly.
/// </summary>
public class EasingFunction {

	public static readonly EasingFunction easeIn = new EasingFunction(t => t * t);
	public static readonly EasingFunction easeOut = new EasingFunction(t => t * (2f - t));
	public static readonly EasingFunction easeInOut = new EasingFunction(t => t * t * (3f - 2f * t));
	/// <summary>
	/// Half way between a steady movement and easeInOut.
	/// </summary>
	public static readonly EasingFunction easeInOutMild = new EasingFunction(t => (t + easeInOut.Ease(t)) * 0.5f);

	private readonly Func<float, float> ease;

	private EasingFunction(Func<float, float> ease) {
		this.ease = ease;
	}

	public float Ease(float t) {
		return ease(t);
	}
}
