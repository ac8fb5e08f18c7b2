/*
 * Shows tutorial messages in response to global events. Each message sets the label, resets its
 * position and shows an arrow. It then waits until a stop event for it arrives or 10 seconds pass.
 * Several messages can be waiting at once, but only the one shown last fades out, after which the
 * object hides itself. Stop requests are held in a set until the matching message consumes them.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class TutorialMessageState : GUIInterfaceScreen
{
	[SerializeField] public Transform ArrowParticle;
	[SerializeField] public GameObject DoubleArrowScale;
	[SerializeField] public GameObject SingleArrowScale;
	[SerializeField] public UILabel label;
	
	private Vector3 labelStartPos;
	
	private float fadeTime = .4f;

	/// <summary>
	/// Stop requests waiting for their message; a request arriving before its message is shown
	/// makes that message end on its first check.
	/// </summary>
	private HashSet<TutorialMessageEvent> stopList = new HashSet<TutorialMessageEvent>();
	private TutorialMessageEvent current;

	protected override void Awake()
	{
		// Register for events
		GlobalEvents.Subscribe<TutorialMessageEvent>(OnTutorialMessage);
		GlobalEvents.Subscribe<StopTutorialMessageEvent>(OnStopTutorialMessage);
		// Hidden until the first message, while the label's start position is recorded for later
		// resets.
		gameObject.SetActive(false);
		labelStartPos = label.transform.position;
	}
	void OnDestroy()
	{
		GlobalEvents.Unsubscribe<TutorialMessageEvent>(OnTutorialMessage);
		GlobalEvents.Unsubscribe<StopTutorialMessageEvent>(OnStopTutorialMessage);
	}
	void OnStopTutorialMessage(StopTutorialMessageEvent evt)
	{
		stopList.Add(evt.evt);
	}
	void OnTutorialMessage(TutorialMessageEvent evt)
	{
		// Stop the fade out if in progress
		StopCoroutine("FadeOut");
		// Reactivated before starting the coroutine, since coroutines cannot start on an inactive
		// object.
		gameObject.SetActive(true);
		current = evt;
		StartCoroutine(DoTutorialMessage(evt));
	}

	IEnumerator DoTutorialMessage(TutorialMessageEvent evt)
	{
		// An empty message gives a blank label instead of a localization lookup.
		label.text = string.IsNullOrEmpty(evt.message) ? 
			(StringItem)new UnlocalizedStringItem(string.Empty,StringItem.Effect.NoEffect) : 
			new Localization.LocalizedStringItem("instructional",evt.message,StringItem.Effect.NoEffect);
		
		// Reset each time because direction 3 moves the label.
		label.transform.position = labelStartPos;
		label.alpha = 100f;
		ShowArrow(evt.arrow);
		Timer t = new Timer(10f);
		while(!stopList.Contains(evt) && !t.expired)
		{
			yield return null;
		}
		stopList.Remove(evt);
		// A newer message shown meanwhile stays up; only the one shown last fades out.
		if(current == evt)
		{
			StartCoroutine("FadeOut");
		}
	}

	/// <summary>
	/// Direction codes: 0 hides all arrows, 1 to 4 rotate the particle arrow, 6 shows the double
	/// arrow, and 7 and 8 rotate the single arrow. Rotations are reset to identity first so the
	/// offset does not add to a previous one.
	/// </summary>
	void ShowArrow(int direction)
	{
		ArrowParticle.gameObject.SetActive(true);
		ArrowParticle.rotation = Quaternion.identity;
		SingleArrowScale.transform.rotation = Quaternion.identity;
		Vector3 offset = Vector3.zero;
		if(direction == 0) // Hide Arrows
		{
			ArrowParticle.gameObject.SetActive(false);
			DoubleArrowScale.SetActive(false);
			SingleArrowScale.SetActive(false);
		}
		else if(direction == 1)//Up
		{
			offset = new Vector3(0,0,0);
			DoubleArrowScale.SetActive(false);
			SingleArrowScale.SetActive(false);
		}
		else if(direction == 2)//Down
		{
			offset = new Vector3(0,0,180);
			DoubleArrowScale.SetActive(false);
			SingleArrowScale.SetActive(false);
		}
		else if(direction == 3)//Right
		{
			offset = new Vector3(0,0,90);
			DoubleArrowScale.SetActive(false);
			SingleArrowScale.SetActive(false);
			// Right also moves the label to a height of 0.1, keeping its x and z.
			label.transform.position = new Vector3(labelStartPos.x,.1f,labelStartPos.z);
		}
		else if(direction == 4)//Left
		{
			offset = new Vector3(0,0,-90);
			DoubleArrowScale.SetActive(false);
			SingleArrowScale.SetActive(false);
		}
		else if(direction == 6)//DoubleArrows
		{
			DoubleArrowScale.SetActive(true);
			SingleArrowScale.SetActive(false);
			ArrowParticle.gameObject.SetActive(false);
		}
		else if(direction == 7)//Single Left
		{
			offset = new Vector3(0,0,90);
			SingleArrowScale.SetActive(true);
			DoubleArrowScale.SetActive(false);
			ArrowParticle.gameObject.SetActive(false);
		}
		else if(direction == 8)//Single Right
		{
			offset = new Vector3(0,0,-90);
			SingleArrowScale.SetActive(true);
			DoubleArrowScale.SetActive(false);
			ArrowParticle.gameObject.SetActive(false);
		}

		ArrowParticle.Rotate(offset);
		
		SingleArrowScale.transform.Rotate(offset);
		
		ArrowParticle.gameObject.GetComponent<ParticleSystem>().Emit(1);	
	}

	IEnumerator FadeOut()
	{
		// Fades the label from 1 to 0 over fadeTime (0.4 seconds) using frame time, then hides the
		// object.
		float t = 1f;
		while(t > 0f)
		{
			label.alpha = t;
			yield return null;
			t -= Time.deltaTime/fadeTime;
		}
		label.alpha = 0f;
		gameObject.SetActive(false);
	}
}
