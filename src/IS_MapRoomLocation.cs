using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MazeRunner;
using static Localization;
using Popups;


//note x,y,z refer to x and z respectively in world space...

//this is the screen that the player uses to select which area (or "world") they want to move onto
public class IS_MapRoomLocation : IS_GladeLocation {

	/// <summary>
	/// Lerp factor per second in LateUpdate: at 60 fps each frame keeps about 1-8/60, so roughly
	/// 13% of the swipe velocity is removed per frame.
	/// </summary>
	const float SWIPE_DAMPING = 8f; //strictly, this is the inverse of damping. 8 will take 1/8th+1/8th^2+1/8th^3+... to decay. Or about 1 second..

	const float DOUBLETAP = 0.3f; //time to display/hide things such as labels

	const float SCROLL_BOUNDS_V = 0.8f; //vertical scroll-bounds
	const float SCROLL_BOUNDS_H = 1f; //horizontal scroll-bounds

	const float CAM_PAN_DURATION = 0.5f;
	/// <summary>
	/// Squared distance, so a pan shorter than about 0.07 units snaps instead of animating.
	/// </summary>
	const float PAN_TRESHOLD_SQR = 0.005f;
	
	[SerializeField] CameraBehaviour mapLocation; //camera-layer-location in which rendered objects focused on the map room live
	[SerializeField] LayerMask swipeLayer;
	[SerializeField] Transform mapModel; //root of map model - this will be transformed to scroll the map around
	[SerializeField] ScaleOnAwake scaler; //scaling component for the mapmodel - used to scale scroll bounds
	
	[SerializeField] GameObject mapMarkerPrefab; //spawned for each level in each world, contain button, label, etc.
	[SerializeField] Transform markerRoot;

	[SerializeField] Camera referenceCamera;
	
	[SerializeField] AreaLibrary areaLibrary;

	[SerializeField] AudioAsset unlockSound;
	
	[SerializeField] UIButton backButton;

	[SerializeField] GameObject unlockText;
	[SerializeField] UIAnimation unlockAnimIn;
	[SerializeField] UIAnimation unlockAnimOut;
	[SerializeField] GameObject unlockGlowAnim;

	[SerializeField] MapRoomTitleBar titleBar;
	
	[SerializeField] MessageHook areaLockedMessage;
	[SerializeField] MessageHook[] messages;

	SwipeManager _swipeManager;
	UICanvas _canvas;
	UIPanel _uiPanel;

	Timer animTimer;

	Vector3 swipeDelta;
	bool _ready;

	bool spawned; //have spawned parts been made?
	bool messageActive; //wait for messages to go away before we act

	bool closing; //when we close, don't let anything animate

	//queue of areas that will be unlocked and animated. this happens on-activate so we can add to this queue in awake/start of other objects
	//(i.e. the playerData must be updated immidiately, because the map may be loading asyncronously)
	Queue<Area> scheduledUnlocks = new Queue<Area>(); 

	List<AreaMapMarker> allMapMarkers = new List<AreaMapMarker>();
	List<AreaMapLocation> allMapLocations = new List<AreaMapLocation>();

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check.
	/// </summary>
	public Action<List<AreaMapMarker>> onMarkersSpawned = (List<AreaMapMarker> a) => { };

	struct LocationSelectInput {
		public AreaMapLocation areaMapLocation;
		public AreaMapMarker areaMapMarker;

		public LocationSelectInput(AreaMapLocation areaMapLocation, AreaMapMarker areaMapMarker) {
			this.areaMapLocation = areaMapLocation;
			this.areaMapMarker = areaMapMarker;
		}
	}

	/// <summary>
	/// Both bounds scale with the map model's scale so the clamp stays in model-local units.
	/// </summary>
	float ScrollBoundsH {
		get {
			return SCROLL_BOUNDS_H*scaler.ScaleMultiplier;
		}
	}

	float ScrollBoundsV {
		get {
			return SCROLL_BOUNDS_V*scaler.ScaleMultiplier;
		}
	}

	UICanvas Canvas {
		get {
			return _canvas ?? (_canvas = GetComponentInParent<UICanvas>()); //use `??` here so we cache the result
		}
	}
	
	SwipeManager swipeManager {
		get {
			return _swipeManager ?? (_swipeManager = Hierarchy.GetComponentWithTag<SwipeManager>("SwipeManager"));
		}
	}

	UIPanel uiPanel {
		get {
			return _uiPanel ?? (_uiPanel = GetComponentInChildren<UIPanel>());
		}
	}

	/// <summary>
	/// Setting this also gates the back button, so taps are ignored until the room has finished
	/// initializing.
	/// </summary>
	bool Ready { //set to true while map-room is active and ready
		get {
			return _ready;
		}
		set {
			_ready = value;
			if(value) {
				backButton.ReleaseDisable(this);
			}
			else {
				backButton.RequestDisable(this);
			}
		}
	}

	/// <summary>
	/// Reloaded on every access rather than cached.
	/// </summary>
	PlayerData playerData {
		get {
			return SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
		}
	}

	/// <summary>
	/// Shared by the pan and the panel fade, so a running fade also counts as camera movement and
	/// blocks swipes and taps.
	/// </summary>
	bool cameraMoving {
		get {
			return !animTimer.expired;
		}
	}
		
	//enqueue an area to be unlocked on activation
	public void RegisterForUnlock(Area a) {
		a.unlocked = true;
		GlobalEvents.Invoke(new AreaUnlockedEvent(a.name));
		scheduledUnlocks.Enqueue(a);
	}

	/// <summary>
	/// Unsubscribed in OnDisable; subscribing without a matching removal would fire OnSwipe twice.
	/// </summary>
	protected void OnEnable() {
		swipeManager.onSwipeDetected += OnSwipe;
		backButton.onClick += OnBackButton;
	}

	protected void OnDisable() {
		// The swipe manager may already be destroyed during teardown, hence the null check here
		// but not in OnEnable.
		if(swipeManager) {
			swipeManager.onSwipeDetected -= OnSwipe;
		}
				
		backButton.onClick -= OnBackButton;
		Ready = false;
	}
	
	protected override void Activate() {
		base.Activate();
		closing = false;
		areaLibrary.AreasToUnlock().ForEach(RegisterForUnlock);
		// Started by name so it can be found by string, unlike the reference-started coroutines.
		StartCoroutine("ActivateImpl");
		GlobalEvents.Invoke(new NUFEvent(NUFState.MAP_ROOM));
	}
	
	IEnumerator ActivateImpl() {
		uiPanel.alpha = 0f;
		NGUIFader.FadeAlpha(1f, 0f); //set UI_Panel hidden
		cameraLayer.CrossFade(mapLocation, 0f);

		GlobalEvents.Invoke(new HUDClueCounterToggleEvent(HUDClueCounterToggleEvent.CounterType.TotalClues));

		//spawn if needed
		yield return Hierarchy.GetComponentWithTag<LevelInitialization>("LevelInitialization").WaitUntilReady();
		// Markers are spawned once and reused across activations; only their states are refreshed.
		if(!spawned) {
			SpawnMarkers();
		}
		RefreshMarkerStates();
		// Positions the map before labels are placed, so the first visible frame is already
		// centred on the selection.
		PanToPreselectedAreaMarker(); //@hack
		UpdateMapPositions();

		NGUIFader.FadeAlpha(0f, 0.8f); 
		yield return StartCoroutine(InitializeRoom());

		if(!closing) {
			MessageHookUtils.DisplaySequentially(messages, OnMessagesStarted, OnMessagesFinished);
		}
	}

	void OnMessagesStarted() {
		messageActive = true;
	}

	void OnMessagesFinished() {
		messageActive = false;
	}

	IEnumerator InitializeRoom() {
		PanToPreselectedAreaMarker();
		yield return StartCoroutine(UnlockNewAreas());
		RefreshMarkerStates();
		PanToPreselectedAreaMarker();
		Fade(1f, DOUBLETAP);
		Ready = true;
	}

	/// <summary>
	/// Rebuilds both lists from the map model's AreaMapLocation children; each location's sequence
	/// must be a valid index into areaLibrary.areas.
	/// </summary>
	void SpawnMarkers() {
		//destroy existing
		for(int i = 0; i < allMapMarkers.Count; ++i) {
			// This destroys the marker components only, not their GameObjects.
			Destroy(allMapMarkers[i]);
		}
		foreach(var mapMarker in allMapMarkers) {
			mapMarker.onToggled -= OnMapMarkerToggled;
		}
		allMapLocations.Clear();
		allMapMarkers.Clear();
		
		//spawn new ones
		foreach(AreaMapLocation mapLoc in mapModel.GetComponentsInChildren<AreaMapLocation>()) {
			Area area = areaLibrary.areas[mapLoc.sequence];
			mapLoc.SetArea(area);

			//register for callback
			mapLoc.MainMarker.onToggled += OnMapMarkerToggled;
			allMapMarkers.Add(mapLoc.MainMarker);
			foreach(var marker in mapLoc.ChildMarkers) {
				marker.onToggled += OnMapMarkerToggled;
				allMapMarkers.Add(marker);
			}
			
			GameObject newMarker = (GameObject)Instantiate(mapMarkerPrefab);
			newMarker.transform.parent = markerRoot;
			newMarker.transform.localScale = Vector3.one; //have to set for UI
			
			AreaLabel label = newMarker.GetComponentInChildren<AreaLabel>();
			mapLoc.Label = label;

			label.Trans.position = GetScreenPos(mapLoc.transform.position);
			label.Area = areaLibrary.areas[mapLoc.sequence];
			label.Initialize(mapLoc);
			label.SetState(AreaMapMarker.State.UNAVAILABLE);
			
			allMapLocations.Add(mapLoc);
		}

		spawned = true;

		onMarkersSpawned(allMapMarkers);
	}

	/// <summary>
	/// Runs one unlock at a time, panning then animating, so the total time grows with the number
	/// of queued areas.
	/// </summary>
	IEnumerator UnlockNewAreas() {
		//sort the queue by area sequence
		List<Area> unlocking = new List<Area>();
		while(scheduledUnlocks.Count > 0) {
			unlocking.Add(scheduledUnlocks.Dequeue());
		}
		// Sorted by sequence number so a later area never animates before an earlier one, whatever
		// order they were registered in.
		unlocking.Sort((Area a, Area b) => { return a.sequenceNumber.CompareTo(b.sequenceNumber); });

		//we queue the areas so we can watch a queue with animations playing and not animate such that 
		//world d appears before world c.
		foreach(Area unlockedArea in unlocking) {
			//turn into end marker from unavailable...
			AreaMapMarker marker = GetAreaMapMarker(unlockedArea);
			marker.SetState(AreaMapMarker.State.INCOMPLETE);
			marker.MapLocation.SetState(AreaMapMarker.State.INCOMPLETE);
			
			//move camera to it
			yield return PanToMapMarker(marker);
			
			//animate
			//emit particles, show sliding text, etc
			yield return StartCoroutine(AnimateUnlock(unlockedArea)); 
		}
	}

	void RefreshMarkerStates() {
		foreach(AreaMapMarker marker in allMapMarkers) {
			AreaMapMarker.State areaState = GetAreaState(marker.MyArea);
			marker.MapLocation.SetState(areaState);
			marker.SetState(areaState);
		}
	}

	/// <summary>
	/// Precedence: current beats completed, completed beats locked, anything else is incomplete.
	/// </summary>
	AreaMapMarker.State GetAreaState(Area a) {
		if(LevelSelection.CurrentlySelectedArea == a) {
			return AreaMapMarker.State.CURRENT;
		}
		if(areaLibrary.IsCompleted(a)) {
			return AreaMapMarker.State.COMPLETED;
		}
		if(areaLibrary.IsLocked(a)) {
			return AreaMapMarker.State.UNAVAILABLE;
		}
		return AreaMapMarker.State.INCOMPLETE; //it's not unavailable, or already been navigated to
	}

	public void OnBackButton() {
		FadeAway("Back");
	}

	public void ToGlade() {
		FadeAway("Glade");
	}

	void PanToPreselectedAreaMarker() {
		Area selectedArea = LevelSelection.CurrentlySelectedArea; //@hack
		// Falls back to the first marker when no marker matches the selected area; throws if no
		// markers were spawned.
		AreaMapMarker selectedMarker = GetAreaMapMarker(selectedArea, allMapMarkers[0]);
		SelectAreaMarker(selectedMarker);
		ForceToPosition(selectedMarker);
	}

	void StopPan() {
		StopCoroutine("DoPanToPosition");
	}
	
	IEnumerator AnimateUnlock(Area unlockedArea) {

		// Returns null if the area has no marker, which makes the next line throw.
		AreaMapMarker marker = GetAreaMapMarker(unlockedArea, null);

		//emit particles
		foreach(ParticleEmitter pe in marker.gameObject.GetComponentsInChildren<ParticleEmitter>()) {
			pe.Emit();
		}

		unlockText.SetActive(true);
		unlockText.GetComponent<UIAnimationPlayer>().ReplaceAnimation(unlockAnimIn);
		yield return unlockText.GetComponent<UIAnimationPlayer>().Play();

		AudioPlayer.Blast(unlockSound);

		unlockGlowAnim.SetActive(true);
		unlockGlowAnim.GetComponent<UIAnimationPlayer>().Play();
		
		yield return new WaitForSeconds(1.5f); //show for a bit
		unlockText.GetComponent<UIAnimationPlayer>().ReplaceAnimation(unlockAnimOut);
		yield return unlockText.GetComponent<UIAnimationPlayer>().Play();
		unlockText.SetActive(false);
	}

	Coroutine PanToMapMarker(AreaMapMarker mapMarker) {
		StopPan();
		Vector3 dest = GetRelativePosition(mapMarker.transform.position);
		return StartCoroutine(DoPanToPosition(dest));
	}

	Vector3 GetRelativePosition(Vector3 position) {
		return mapModel.InverseTransformPoint(position);
	}

	Coroutine PanToPosition(Vector3 position) {
		StopPan();
		return StartCoroutine("DoPanToPosition", position);
	}

	void ForceToPosition(AreaMapMarker mapMarker) {
		ForceToPosition(GetRelativePosition(mapMarker.transform.position));
	}

	/// <summary>
	/// The map moves opposite to the target so the target lands at the view's centre, clamped to a
	/// disc of radius ScrollBoundsH.
	/// </summary>
	void ForceToPosition(Vector3 position) {
		Vector3 dest = -position;
		dest = Vector3.ClampMagnitude(dest, ScrollBoundsH);
		mapModel.localPosition = Math.FlattenY(dest);
	}
	
	IEnumerator DoPanToPosition(Vector3 position) {
		Vector3 mapStart = mapModel.localPosition;
		Vector3 mapDest = Math.FlattenY(-position);
		
		mapDest = Vector3.ClampMagnitude(mapDest, ScrollBoundsH);
		float sqrDelta = (mapDest-mapStart).sqrMagnitude;
		// Changes at or below the threshold never set animTimer; the map is set at its place at once.
		if(sqrDelta > PAN_TRESHOLD_SQR) { //if it's a tiny change, just change instantly on next frame
			animTimer = new Timer(CAM_PAN_DURATION);
			while(animTimer) {
				float frac = EasingFunction.easeOut.Ease(animTimer.progress);
				mapModel.localPosition = Vector3.Lerp(mapStart, mapDest, frac);
				yield return null;
			}
		}
		mapModel.localPosition = mapDest;
	}

	void OnMapMarkerToggled(AreaMapMarker mapMarker) {
		if(Ready && !cameraMoving && !closing) {
			if(areaLibrary.IsLocked(mapMarker.MyArea)) {
				if(!messageActive) {
					// The callback clears messageActive only if the message was actually shown and
					// nothing else has already cleared it.
					messageActive = areaLockedMessage.TryDisplay((bool displayed) => {
						if(displayed && messageActive) {
							messageActive = false;
						}
					});
				}
			}
			else {
				StartCoroutine("OnMarkerToggledImpl", mapMarker);
			}
		}
	}
	
	/// <summary>
	/// Re-checks the lock because the marker state may change between the tap and this coroutine
	/// starting.
	/// </summary>
	IEnumerator OnMarkerToggledImpl(AreaMapMarker marker) {
		if(!areaLibrary.IsLocked(marker.MyArea)) {
			playerData.SelectedArea = marker.MyArea;
			RefreshMarkerStates();
			SetAsSelected(marker);
		}
		
		yield return PanToMapMarker(marker);
		ActivateMapMarker(marker);
	}

	void ActivateMapMarker(AreaMapMarker marker) {
		if(!areaLibrary.IsLocked(marker.MyArea)) {
			FadeAway("Next");
		}
	}

	void SelectAreaMarker(AreaMapMarker marker) {
		playerData.SelectedArea = marker.MyArea;
		SetAsSelected(marker);
	}

	void SetAsSelected(AreaMapMarker marker) {
		foreach(AreaMapMarker m in allMapMarkers) {
			m.SetAsSelected(m == marker);
		}
	}
	
	/// <summary>
	/// Guarded so a second back or select during the fade cannot start another transition or send a
	/// second event.
	/// </summary>
	void FadeAway(string msg) {
		if(!closing) {
			closing = true; //closing will be set false by activate()
			Ready = false;
			StartCoroutine(FadeAwayImpl(msg));
		}
	}
	
	IEnumerator FadeAwayImpl(string msg) {
		yield return NGUIFader.FadeAlpha(1f, 0.5f);
		cameraLayer.CrossFade(cameraBehaviour);
		SendEvent(msg);
	}

	void OnSwipe(SwipeManager.SwipeHandle handle) {
		// Swipes are ignored while paused, during messages or while a pan or fade is running.
		if(!Ready || Time.timeScale <= 0f || messageActive || cameraMoving) {
			return;
		}
		
		StartCoroutine(TrackSwipe(handle));
	}

	IEnumerator TrackSwipe(SwipeManager.SwipeHandle handle) {
		Vector2 swipePos = handle.firstPosition;
		Vector3 previousPos = SwipeToWorld(swipePos);
		while(handle) {
			Vector3 currentPos = SwipeToWorld(handle.lastPosition);
			Vector3 delta = currentPos - previousPos;

			// Only the last frame's movement is kept; LateUpdate applies and decays it, giving
			// momentum after release.
			swipeDelta = Math.FlattenY(delta);
			
			previousPos = currentPos;
			yield return null;
		}
	}

	AreaMapMarker GetAreaMapMarker(Area area, AreaMapMarker defaultMarker = null) {
		foreach(AreaMapMarker marker in allMapMarkers) {
			if(marker.MyArea == area) {
				return marker;
			}
		}
		return defaultMarker;
	}

	Vector3 GetScreenPos(Vector3 worldPos) {
		Vector3 camSpace = Camera.main.WorldToScreenPoint(worldPos);
		return Canvas.CalculatePosition(new Vector2(camSpace.x, camSpace.y));
	}

	Ray GetRay(Vector2 swipePos) {
		// Flips Y because swipe positions are measured from the top and Unity screen space from
		// the bottom.
		return referenceCamera.ScreenPointToRay(new Vector3(swipePos.x, Screen.height - swipePos.y ,0));
	}

	Vector3 SwipeToWorld(Vector2 swipePos) {
		RaycastHit hit;
		Ray ray = GetRay(swipePos);
		// A miss returns the origin, so moving on or off the swipe layer produces a large
		// one-frame delta.
		return Physics.Raycast(ray, out hit, 10f, swipeLayer) ? hit.point : Vector3.zero;
	}

	protected void LateUpdate() {
		if(!spawned || !Ready) {
			return;
		}
		MoveMapAround();
		UpdateMapPositions();
		
		//note there's no frame-rate control here like there is for the shmup, which has derivative results for us to compensate for. The movement components here are all pretty basic, so just use deltatime. However note the fudge-floats, since we'll presumably always be running the mapRoom at/near 60 fps
		swipeDelta = Vector3.Lerp(swipeDelta, Vector3.zero, Time.deltaTime*SWIPE_DAMPING);
	}

	void UpdateMapPositions() {
		foreach(AreaMapLocation mapLoc in allMapLocations) {
			mapLoc.Label.Trans.position = GetScreenPos(mapLoc.transform.position + mapLoc.LabelOffset);
		}
	}

	void MoveMapAround() {
		Vector3 position = mapModel.localPosition;
		position += swipeDelta;
		
		// Clamped by magnitude, so the scroll area is circular and only the horizontal bound
		// applies.
		position = Vector3.ClampMagnitude(position, ScrollBoundsH);
		mapModel.localPosition = Math.FlattenY(position);
	}

	Coroutine Fade(float targetAlpha = 1f, float duration = 1f) {
		StopCoroutine("FadeImpl");
		return StartCoroutine("FadeImpl", new KeyValuePair<float, float>(targetAlpha, duration));
	}

	IEnumerator FadeImpl(KeyValuePair<float, float> kvp) {
		// Unscaled, unlike the pan timer, so this fade goes on while the game is paused.
		animTimer = new Timer(kvp.Value, unscaled: true);
		float src = uiPanel.alpha;
		while(animTimer) {
			uiPanel.alpha = Mathf.Lerp(src, kvp.Key,  animTimer.progress);
			yield return null;
		}
		uiPanel.alpha = kvp.Key;
	}
	
}
