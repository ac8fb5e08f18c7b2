/*
 * Glade overview screen. On activation it fades in, shows its message hooks, wires each configured
 * location button, fades its panel in and starts the overview music. Clicking a location button
 * sends that location's event name and fades the panel out. Deactivation removes the button
 * handlers and fades the music out. The static StartLocation and ReturnToGladeAfterRun carry
 * navigation intent between screens and are read by IS_GladeNavigator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MazeRunner;

public class IS_GladeOverview : GUIInterfaceScreen {

	[SerializeField]
	private MazeRunner.AreaLibrary areaLibrary;
	
	[SerializeField]
	private Camera camera;
	
	[SerializeField]
	private CameraBehaviour cameraBehaviour;

	[SerializeField]
	private CameraLayer cameraLayer;

	public static GladeStartLocation StartLocation {get;set;}
	
	public static void ResetAllData(){
		StartLocation = GladeStartLocation.None;
	}

	[SerializeField]
	private LocationInfo[] locations;

	[SerializeField]
	private AudioAsset overviewMusic;

	[SerializeField]
	private MessageHook[] messages;

	protected override void Activate ()
	{
		base.Activate ();
		NGUIFader.FadeAlpha(0, 1, true);

		MessageHookUtils.DisplaySequentially(messages, null, null);
		
		foreach(LocationInfo loc in locations){
			loc.Init();
			loc.onLocationButtonClicked += OnLocationButtonClicked;
		}
		AnimateIn();
		
		Music.CrossFadeMusic(overviewMusic, 1, 2);

		GlobalEvents.Invoke(new NUFEvent(NUFState.GLADE));
		GlobalEvents.Invoke(new HUDClueCounterToggleEvent(HUDClueCounterToggleEvent.CounterType.XPBar));
	}

	[System.Serializable]
	public class LocationInfo 
	{
		public UIButton button;
		public string eventName;
		/// <summary>
		/// Starts as an empty handler, so the button lambda can raise it with no subscribers.
		/// </summary>
		public event Action<UIButton> onLocationButtonClicked = (a) => {};
		
		private bool inited = false;
		
		public void Init()
		{
			// This guard stops repeated activations from adding a second handler to the button.
			// The screen's own subscription to this event is removed in Deactivate and added again
			// on Activate.
			if(inited){return;}
			inited = true;
			
			button.onClick += () => onLocationButtonClicked(button);
		}
	}
	
	private void OnDailyGiftIndicatorClicked()
	{
		SendEvent(GladeStartLocation.TheBox.ToString());
	}

	private UIAnimationPlayer animPlayer;
	private UIAnimationPlayer AnimPlayer
	{
		get
		{
			if(animPlayer==null)
			{
				animPlayer = GetComponentInChildren<UIAnimationPlayer>();
			}
			return animPlayer;
		}
	}

	public enum GladeStartLocation
	{
		None,
		MapRoom,
		MissionSelect,
		TheBox,
		Runners,
		Entrance,
		LevelSelect,
		RunnerUpgrades,
		MapRoomDirect
	}

	private static bool returnToGladeAfterRun = false;
	public static bool ReturnToGladeAfterRun 
	{
		get { return returnToGladeAfterRun; } 
		set { returnToGladeAfterRun = value; }
	}
	
	private UIPanel _uiPanel;
	private UIPanel uiPanel
	{
		// Finds the panel, including inactive children, and caches it on first use.
		get { return _uiPanel ?? (_uiPanel = GetComponentInChildren<UIPanel>(true)); }
	}
	
	private void AnimateIn()
	{
		uiPanel.gameObject.SetActive(true);
		StopCoroutine("DoFadePanel");
		StartCoroutine("DoFadePanel", 1.0f);
	}
	
	private void AnimOut()
	{
		uiPanel.gameObject.SetActive(true);
		StopCoroutine("DoFadePanel");
		StartCoroutine("DoFadePanel", 0f);
	}

	private IEnumerator DoFadePanel(float targetAlpha)
	{
		float duration = 0.2f;

		// The panel always starts from the opposite end: a target of 1 starts at 0, and a target
		// of 0 starts at 1. The span is therefore always 1, and the fade always lasts 1 × 0.2 =
		// 0.2 s.
		uiPanel.alpha = Mathf.Abs(targetAlpha-1.0f); // not yet faded out
		float startAlpha = uiPanel.alpha;
		
		float remainingDuration = Mathf.Abs(targetAlpha - startAlpha) * duration;
		Timer t = new Timer(remainingDuration, true);
		while(t){
			
			uiPanel.alpha = Mathf.Lerp(startAlpha, targetAlpha, t.progress);
			
			yield return null;
		}
		

		// Snaps to the exact target, since the last lerp step can stop short of it.
		uiPanel.alpha = targetAlpha;
	}

	protected override void Deactivate ()
	{
		base.Deactivate ();
		foreach(LocationInfo loc in locations){
			loc.onLocationButtonClicked -= OnLocationButtonClicked;
		}
		
		Music.FadeAsset(overviewMusic, 0, 1);
	}
	
	void OnLocationButtonClicked(UIButton button)
	{
		foreach(LocationInfo loc in locations){
			// Buttons are matched by reference, and a button not found in locations does nothing.
			if(loc.button==button){
				SendEvent(loc.eventName);

				uiPanel.gameObject.SetActive(true);
				AnimOut();
				return;
			}
		}
	}
}
