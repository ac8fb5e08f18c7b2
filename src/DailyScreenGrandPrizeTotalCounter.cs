/*
 * Holds references, set in the inspector, to the labels, animation players and sounds of a grand
 * prize total counter, and exposes them read-only. The class has no behaviour of its own, so other
 * code must read these references and drive the counting, glow, in and out animations and sounds.
 */
using UnityEngine;

/// <summary>
/// The counter of the grand prize day: coin and gem totals under a key label, with their
/// animations and sounds.
/// </summary>
public class DailyScreenGrandPrizeTotalCounter : MonoBehaviour
{
	[SerializeField]
	private UILabel coinsCounter;

	[SerializeField]
	private UILabel gemsCounter;

	[SerializeField]
	private UILabel keyLabel;

	[SerializeField]
	private UIAnimationPlayer coinsGlowAnimation;

	[SerializeField]
	private UIAnimationPlayer gemsGlowAnimation;

	[SerializeField]
	private UIAnimationPlayer animationIn;

	[SerializeField]
	private UIAnimationPlayer animationOut;

	[SerializeField]
	private AudioAsset subCountSound;

	[SerializeField]
	private AudioAsset totalCountSound;

	/// <summary>
	/// These are getters only, so code can use the referenced objects but cannot replace them; only
	/// the serialized fields can set them.
	/// </summary>
	public UILabel CoinsCounter { get { return coinsCounter; } }
	public UILabel GemsCounter { get { return gemsCounter; } }
	public UILabel KeyLabel { get { return keyLabel; } }
	public UIAnimationPlayer CoinsGlowAnimation { get { return coinsGlowAnimation; } }
	public UIAnimationPlayer GemsGlowAnimation { get { return gemsGlowAnimation; } }
	public UIAnimationPlayer AnimationIn { get { return animationIn; } }
	public UIAnimationPlayer AnimationOut { get { return animationOut; } }
	public AudioAsset SubCountSound { get { return subCountSound; } }
	public AudioAsset TotalCountSound { get { return totalCountSound; } }
}
