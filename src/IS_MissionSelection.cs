/*
 * Runs the level-select screen for one area at a time. Activate hooks the buttons and the
 * display's level callback, starts the music and banner ad, and launches InitializeScreen, which
 * shows the current area and only then allows a run. Switching areas goes through DisplayArea,
 * which restarts InitializeArea; setting DisplayedArea also writes
 * LevelSelection.CurrentlySelectedArea, which the map room reads to preselect its marker. Each
 * exit (back, map room, run) goes through FadeAway, which fades out and then sends a named event.
 * Deactivate removes every hook that Activate adds.
 */
using UnityEngine;
using static Localization;
using MazeRunner;
using System.Collections;
using System.Collections.Generic;
using Popups;
using Goods;

public class IS_MissionSelection : GUIInterfaceScreen {
	[SerializeField] AreaLibrary areaLibrary;
	[SerializeField] UIButton button_back;
	[SerializeField] UIButton button_mapRoom;
	[SerializeField] UIButton button_run;

	[SerializeField] AudioAsset missionSelectMusic;

	[SerializeField] IS_MapRoomLocation maproom;

	[SerializeField] UILeaderboards uiLeaderboards;

	[SerializeField] MessageHook[] messages;

	[SerializeField] MissionSelectionDisplay display;
	
	Level _selectedLevel;
	
	bool readyToRun;
	bool waitingToRun;
	
	/// <summary>
	/// Setting the level also loads its leaderboard, so each pick made in the display refreshes the
	/// board.
	/// </summary>
	Level SelectedLevel {
		get {
			return _selectedLevel;
		}
		set {
			_selectedLevel = value;
			uiLeaderboards.LoadLeaderboard(_selectedLevel);
		}
	}

	Area displayedArea;

	public Area DisplayedArea {
		get {
			return displayedArea;
		}
		// The setter is private so the shown area and the shared selection cannot drift apart.
		private set {
			displayedArea = value;
			LevelSelection.CurrentlySelectedArea = displayedArea;
		}
	}
	
	protected override void Activate() {
		base.Activate();
		GlobalEvents.Invoke(new NUFEvent(NUFState.LEVEL_SELECT));

		display.onLevelSelected += OnLevelSelected;
		button_back.onClick += Back;
		button_mapRoom.onClick += ToMapRoom;
		button_run.onClick += StartRun;

		Music.CrossFadeMusic(missionSelectMusic, 1f, 1f);
		StartCoroutine("InitializeScreen");
		NGUIFader.FadeAlpha(0f, 0.35f);

		AdManager.ShowBanner();
		GlobalEvents.Subscribe<ShoppingPopupAppearedEvent>(OnShoppingPopupAppeared);
		GlobalEvents.Subscribe<ShoppingPopupRemovedEvent>(OnShoppingPopupRemoved);
	}

	protected override void Deactivate() {
		base.Deactivate();
		// Stops screen setup, area loading, any waiting RunImpl and a pending fade, so none of
		// them act after the screen has gone.
		StopAllCoroutines();

		display.onLevelSelected -= OnLevelSelected;
		button_back.onClick -= Back;
		button_mapRoom.onClick -= ToMapRoom;
		button_run.onClick -= StartRun;
		
		Music.FadeAsset(missionSelectMusic, 0f, 1f);

		AdManager.HideBanner();
		GlobalEvents.Unsubscribe<ShoppingPopupAppearedEvent>(OnShoppingPopupAppeared);
		GlobalEvents.Unsubscribe<ShoppingPopupRemovedEvent>(OnShoppingPopupRemoved);
	}

	private void OnShoppingPopupAppeared(ShoppingPopupAppearedEvent evt) {
		AdManager.HideBanner();
	}

	private void OnShoppingPopupRemoved(ShoppingPopupRemovedEvent evt) {
		AdManager.ShowBanner();
	}
	
	IEnumerator InitializeScreen() {
		readyToRun = false;
		waitingToRun = false;
		NGUIFader.FadeAlpha(1f, 0f); //hide now - update not running before activate
		
		yield return StartCoroutine(InitializeArea(LevelSelection.CurrentlySelectedArea));
		
		// Set only after the area display has finished; RunImpl polls this flag before it commits
		// a level.
		readyToRun = true;
		MessageHookUtils.DisplaySequentially(messages, null, null);
	}

	IEnumerator InitializeArea(Area area) {
		DisplayedArea = area;

		yield return display.DisplayArea(DisplayedArea);
	}

	public void ToNextArea() {
		if(!HasNextArea(DisplayedArea)) {
			return;
		}
		
		// GetArea clamps the index. For example, if area 3 is shown and area 3 is also the highest
		// unlocked, index 4 clamps to 3, and DisplayArea then ignores it as the same area.
		Area nextWorld = GetArea(DisplayedArea.sequenceNumber+1); //next area in sequence
		
		DisplayArea(nextWorld);
	}
	
	public void ToPreviousArea() {
		if(!HasPreviousArea(DisplayedArea)) {
			return;
		}
		
		Area previousWorld = GetArea(DisplayedArea.sequenceNumber-1); //previous area in sequence
		
		DisplayArea(previousWorld);
	}
	
	Area GetArea(int index) {
		// The upper bound is the highest unlocked area, so stepping can never reach a locked area.
		index = Mathf.Clamp(index, 0, areaLibrary.HighestUnlockedArea().sequenceNumber);
		return areaLibrary.areas[index];
	}

	public bool NextAreaAvailable(Area area) {
		return AreaLibrary.Instance.HasNextArea(DisplayedArea)
			&& !AreaLibrary.Instance.IsLocked(AreaLibrary.Instance.NextArea(DisplayedArea));
	}
	
	public bool PreviousAreaAvailable(Area area) {
		return AreaLibrary.Instance.HasPreviousArea(area) && area.sequenceNumber > 0; //have a previous area && it's not the first area
	}

	public bool HasNextArea(Area area) {
		return AreaLibrary.Instance.HasNextArea(area);
	}
	
	public bool HasPreviousArea(Area area) {
		return AreaLibrary.Instance.HasPreviousArea(area);
	}

	void DisplayArea(Area area) {
		// A null area or the one already shown is ignored, which also absorbs the clamped case
		// above.
		if(area == null
		|| area == DisplayedArea) { 
			return;
		}
		
		// The coroutine is started by name so this StopCoroutine call can cancel it; only the
		// newest area load keeps running.
		StopCoroutine("InitializeArea");
		StartCoroutine("InitializeArea", area);
	}
	
	void Back() {
		FadeAway("Back");
	}
	void ToMapRoom() {
		FadeAway("MapRoom");
	}

	void StartRun() {
		StartCoroutine("RunImpl");
	}
	
	IEnumerator RunImpl() {
		// Repeat taps exit here. The flag is reset only by InitializeScreen, so this screen allows
		// just one run per activation.
		if(waitingToRun) {
			yield break;
		}
		
		waitingToRun = true;
		// A tap made while the area is still loading waits here rather than being dropped.
		while(!readyToRun) {
			yield return null;
		}
		
		PlayerData playerData = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
		playerData.CurrentLevel = SelectedLevel;
		LevelSelection.SelectLevel(SelectedLevel);
		FadeAway("Next");
	}
	
	void FadeAway(string msg) {
		// Restarting by name means a later exit request replaces an earlier fade and its event.
		StopCoroutine("FadeAwayImpl");
		StartCoroutine("FadeAwayImpl", msg);
	}
	
	IEnumerator FadeAwayImpl(string msg) {
		yield return NGUIFader.FadeAlpha(1f, 0.35f);
		SendEvent(msg);
	}

	//called by buttons
	public void UnlockNextArea() {
		OnUnlockNextArea();
	}
	
	void OnUnlockNextArea() {
		Area currentArea = DisplayedArea;
		Area nextArea = areaLibrary.NextArea(currentArea);
		// On confirm, this buys with gems at the GemsToUnlock price. If the purchase succeeds, it
		// registers the unlock with the map room, which marks the area unlocked and queues its
		// animation, then goes to the map room. If the purchase fails, it opens a buy-currency
		// popup whose onCanBuy callback retries the same purchase.
		GlobalEvents.Invoke(new UnlockNextAreaPopupRequest(nextArea, (ConfirmCancelPopup.Result result) => {
            if (result.result)
            {
                // Player is buying with gems
                Product product = new Product("buy_area_unlock");
                product.Cost.Currency.Add("gem", areaLibrary.GemsToUnlock(nextArea));
                if (WalletHelper.Wallet.Buy(product))
                {
                    maproom.RegisterForUnlock(nextArea);
                    ToMapRoom();
                }
                else
                {
                    BuyCurrencyPopupRequest req = new BuyCurrencyPopupRequest(WalletHelper.CurrencyTypes.Gem, product, new LocalizedStringItem("runner", "buycurrency_gems_quick_unlock", StringItem.Effect.NoEffect));
                    req.onCanBuy += (Product p) =>
                    {
                        if (WalletHelper.Wallet.Buy(product))
                        {
                            maproom.RegisterForUnlock(nextArea);
                            ToMapRoom();
                        }
                    };
                    GlobalEvents.Invoke(req);
                }
            }
            // The confirm popup is removed for either result, including cancel.
            result.popup.Remove();
		}));
	}

	void OnLevelSelected(Level level) {
		SelectedLevel = level;
	}
}
