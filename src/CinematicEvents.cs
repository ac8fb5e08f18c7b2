/*
 * Runs one cinematic scene as a timed list of SceneEvents and holds the actions those events can
 * trigger. doStart walks SceneEvents in order from orderNum: it waits each event's TimeToWait,
 * turns on every child renderer, sends FunctionToStart as a message to this GameObject with an
 * optional string argument, and plays PlayAudio through the SceneEvents component. Methods such as
 * ScreenFadeIn, StopCameraShake or HardCut_Exit are reached through that message by their name
 * string, so renaming one breaks every event that names it. Exits go up to the parent
 * CinematicFlow, which activates and starts each scene.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SceneEvent
{
	/// <summary>
	/// Name of a method on this GameObject's components, invoked through SendMessage; an empty
	/// string means no call.
	/// </summary>
	public string FunctionToStart;
	/// <summary>
	/// Passed as the single string argument when not empty, so the target needs a string parameter,
	/// as FadeOutText and ScreenFadeIn(string) have.
	/// </summary>
	public string ParameterToSend;
	public AudioAsset PlayAudio;
	/// <summary>
	/// Delay before this event fires, counted from when the previous event fired.
	/// </summary>
	public float TimeToWait = 1f;
}

public class CinematicEvents : MonoBehaviour 
{
	private enum fadeType 
	{
		fadeIn,
		fadeOut
	}

	private const int FADE_DURATION = 1;
	public UILabel Textlabel;
	public SceneEvent[] SceneEvents;
    /// <summary>
    /// Index of the next event to run; it is never reset, so calling StartScene after a full run
    /// does nothing.
    /// </summary>
    private int orderNum;
	
	// Use this for initialization
	void Awake()
	{
		// Renderers stay hidden from load until the first event's wait has passed.
		DisableAllRenders();
	}
	
	public Coroutine StartScene()
	{
		return StartCoroutine(doStart());
	}
	
	IEnumerator doStart()
	{

		while(orderNum < SceneEvents.Length)
		{
			
			SceneEvent sceneEvent = SceneEvents[orderNum];
			
			float duration = sceneEvent.TimeToWait;
			Timer t = new Timer( duration, true );
			while ( t )
			{   
				yield return null;
			}
			
			// Runs on every event, so a HardCut_Exit hide lasts only until the next event fires;
			// only active children are found.
			EnableAllRenders();

			if(sceneEvent.FunctionToStart != string.Empty)
			{
				// With an argument the default SendMessage options apply, so a name with no
				// receiver is reported; without one, DontRequireReceiver lets it pass silently.
				if(sceneEvent.ParameterToSend != string.Empty)
				{
					gameObject.SendMessage(sceneEvent.FunctionToStart, sceneEvent.ParameterToSend);
				}
				else
				{
					gameObject.SendMessage(sceneEvent.FunctionToStart, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			
			//should it play an Audio that is given
			if (sceneEvent.PlayAudio != null)
			{
				// Requires a SceneEvents component on this same GameObject.
				SceneEvents s = gameObject.GetComponent<SceneEvents>();
				s.PlaySFX(sceneEvent.PlayAudio);
			}
			
			orderNum++;	
		}	
				
	}

	
	public void SetTextSlow (string localisedKey) 
	{		
		Textlabel.text = new Localization.LocalizedStringItem("runner", localisedKey, StringItem.Effect.NoEffect);
		// Fades the label in over 1.3 s, without the empty-result check that SetText makes.
		StartCoroutine(Fade(Textlabel, 1.3f, fadeType.fadeIn, 2f));
	}

	public void SetText(string localisedKey) 
	{		
		string text = new Localization.LocalizedStringItem("runner", localisedKey, StringItem.Effect.NoEffect);
		// An empty lookup result, or exactly "@", leaves the label text and alpha untouched.
		if (text != string.Empty && text != "@")
		{
			Textlabel.text = new Localization.LocalizedStringItem("runner", localisedKey, StringItem.Effect.NoEffect);
			StartCoroutine(Fade(Textlabel, 0.5f, fadeType.fadeIn, 1.8f));
		}
	}
	
    /// <summary>
    /// Alpha is written before each yield and then stepped by deltaTime/FadeTime; with FadeTime 0.5
    /// at 60 fps each step is about 0.033, so roughly 30 frames.
    /// </summary>
    IEnumerator Fade (UILabel target, float FadeTime, fadeType FType, float visibleDuration)
    {
        target.gameObject.SetActive(true);
        
        if (FType == fadeType.fadeIn)
        {
            float t = 0.0f;
            while (t < 1.0f)
            {
				target.alpha = t;
                yield return new WaitForEndOfFrame();
                t = Mathf.Clamp01(t + Time.deltaTime / FadeTime);
            }
        }
        else
        {
            float t = 1.0f;
            while (t > 0)
            {
				target.alpha = t;
                yield return new WaitForEndOfFrame();
                t = Mathf.Clamp01(t - Time.deltaTime / FadeTime);
            }
        }
		
        // The loop exits once t is clamped to its bound but before that value is written, so the
        // exact end alpha is set here.
        if (FType == fadeType.fadeIn)
        {
            target.alpha = 1;
        }
        else
        {
            target.alpha = 0;
        }
    }
	
	//multifloat seems to be the only way to pass parameters how i need it, as it wants to hit a string
	void FadeOutText(string fadeOutSpeed) 
	{
		float currFadeOutSpeed;
		// Text that does not parse as a float starts no fade.
		if (float.TryParse(fadeOutSpeed, out currFadeOutSpeed))
		{
			StartCoroutine(Fade (Textlabel, currFadeOutSpeed, fadeType.fadeOut, 0f));
		}
    }
	
	void ScreenFadeIn()
	{
		// FADE_DURATION is an int, which converts implicitly to float, so this picks the float
		// overload rather than the string one.
		ScreenFadeIn(FADE_DURATION);
	}
	
	void ScreenFadeIn(string fadeDurationString)
	{
		float fadeDuration = 1f;
		// TryParse sets fadeDuration to 0 on failure, so the fallback calls the parameterless
		// overload for the 1 s default: "2.5" fades over 2.5 s, "abc" over 1 s.
		if(float.TryParse(fadeDurationString, out fadeDuration))
		{
			ScreenFadeIn(fadeDuration);
		}
		else
		{
			ScreenFadeIn();
		}
	}
	
    void ScreenFadeIn(float fadeDuration)
    {
        // The first call sets the fader to 1 with a zero second argument, so the fade always
        // starts from the same value whatever came before.
        NGUIFader.FadeAlpha(1f, 0f, true);
        NGUIFader.FadeAlpha(0f, fadeDuration, true);
    }
	
	void ScreenFadeOut()
	{
		// Same pairing as ScreenFadeIn, reversed: the fader is set to 0, then taken to 1 over 1.35
		// s.
		NGUIFader.FadeAlpha(0f, 0f, true);
		NGUIFader.FadeAlpha(1f, 1.35f, true);
	}
	
	public void ScreenFadeOut_Exit()
	{
		// Started by name; CinematicFlow.SkipCutscene also calls this.
		StartCoroutine("FadeOutAndNextScene");
	}
	
	IEnumerator FadeOutAndNextScene()
	{
		// Yielding FadeAlpha's result makes the coroutine wait on it; one more frame then passes
		// before the flow advances.
		yield return NGUIFader.FadeAlpha(1f, 1.35f, true);
		
		yield return null;
		GotoNextScene();		
	}
	
	void StopCameraShake()
	{
		// Destroys the first object found with that name anywhere in the loaded scene.
		Object.Destroy(GameObject.Find ("CameraShake"));
	}
	
	void GotoNextScene()
	{
		// Requires this scene to be a direct child of the CinematicFlow object.
		transform.parent.GetComponent <CinematicFlow>().StartNextScene();	
	}
	
	void StartMusic()
	{
		// Searches from the parent down, so CinematicMusic may sit on the flow object or under any
		// active scene.
		transform.parent.GetComponentInChildren <CinematicMusic> ().StartMusic();
	}
	
	void FadeOutMusic()
	{
		transform.parent.GetComponentInChildren <CinematicMusic> ().FadeOutMusic();
	}
	
	void StartElevatorSFX()
	{
		// Looks only within this scene's own object and children; StopElevatorSFX relies on this
		// having run first.
		GetComponentInChildren <LiftLoopSfx>().startSFX();
	}
	
	void StopElevatorSFX()
	{
		GetComponentInChildren <LiftLoopSfx>().StopSFX();
	}
	
	void MRLogoFadeIn()
	{
		GetComponentInChildren <MR_Logo_Intro>().LogoFadeIn();
	}
	
	void MRLogoFadeOut()
	{
		GetComponentInChildren <MR_Logo_Intro>().LogoFadeOut();
	}
	
	void StopAllAnimations()
	{
		GetComponent<Animation>().Stop();
	}
	
	void DisableAllRenders()
	{
		var renders = GetComponentsInChildren<Renderer>();
		foreach (var render in renders)
		{
			render.enabled = false;
		}
	}
	
	void EnableAllRenders()
	{
		var renders = GetComponentsInChildren<Renderer>();
		foreach (var render in renders)
		{
			render.enabled = true;
		}
	}
	
	void HardCut_Exit()
	{
		DisableAllRenders();
	}

}
