/*
 * Runs a pre-game countdown that freezes game time by registering a time modifier of zero. It then
 * shows three, two and one at 0.75-second steps, each with a sound and a label animation. At go it
 * feeds the progress of a 1.5-second timer into the modifier each frame, then hides the label and
 * removes the modifier. OnDestroy stops the coroutine and removes the modifier, so time is not
 * left at zero if the object is destroyed mid-countdown.
 */
using UnityEngine;
using System.Collections;

public class MazeCountDown : MonoBehaviour 
{
	private const float COUNTDOWN_TIMER = 0.75f;
	
	[SerializeField]
	private SerializedString three;
	[SerializeField]
	private SerializedString two;
	[SerializeField]
	private SerializedString one;
	[SerializeField]
	private SerializedString go;
	[SerializeField]
	private UILabel label;
	
	[SerializeField]
	private AudioAsset countdownClip;
	[SerializeField]
	private AudioAsset goClip;
	
	[SerializeField]
	private UIAnimationPlayer animation;
	
	void Start()
	{
		StartCoroutine("PreGameImpl");
	}
	
	IEnumerator PreGameImpl()
	{
        TimeManager.AddTimeModifier(this, 0f);
		
		label.alpha = 1;
		
		Timer t = new Timer(COUNTDOWN_TIMER, true);
		AnimateTo(three);
		AudioPlayer.Blast(countdownClip);
		// Yields one frame at a time for as long as the timer evaluates as true.
		while(t)
		{
			yield return null;
		}
		
		t = new Timer(COUNTDOWN_TIMER, true);
		AnimateTo(two);
		AudioPlayer.Blast(countdownClip);
		while(t)
		{
			yield return null;
		}
		
		t = new Timer(COUNTDOWN_TIMER, true);
		AnimateTo(one);
		AudioPlayer.Blast(countdownClip);
		while(t)
		{
			yield return null;
		}
		
		AnimateTo(go);
		AudioPlayer.Blast(goClip);
		
		t = new Timer(1.5f, true);
		while(t)
		{
			// The modifier is keyed by this component and re-added every frame with the timer's
			// current progress.
			TimeManager.AddTimeModifier(this, t.progress);
			yield return null;
		}
		label.alpha = 0;

        TimeManager.RemoveTimeModifier(this);
	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
        TimeManager.RemoveTimeModifier(this);
	}
	
	private void AnimateTo(SerializedString item)
	{
		label.text = (StringItem)item;
		animation.Play(true);
	}
	
	/// <summary>
	/// Instantiates prefab under parent with zero local position, identity local rotation and unit
	/// local scale.
	/// </summary>
	public static GameObject Create(GameObject prefab, Transform parent)
	{
		GameObject obj = (GameObject) Instantiate(prefab);
		obj.transform.parent = parent;
		
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		
		return obj;
	}
	
	
}
