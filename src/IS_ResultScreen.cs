/*
 * Runs the end-of-level result screen. Activation waits a frame, fills the title and level labels,
 * wires the footer buttons and picks which ones show, then starts AnimateIn. AnimateIn plays the
 * end cutscene, fades the panel in, animates the time, clues and optional top-runner slides,
 * offers a reward and enables the buttons. Each footer button leads to FadeToBlackWithEvent, which
 * cuts any running animation short, waits for popups and the reward, fades to black and sends a
 * screen event. The animatingIn, displayedReward and timeOut flags are shared across these
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Goods;

public class IS_ResultScreen : GUIInterfaceScreen
{
  // Serialized stuff.
  [SerializeField] private ResultScreenTotalTime timePanel;
  [SerializeField] private ResultScreenClues cluesPanel;
  [SerializeField] private ResultScreenTopRunners topRunnersPanel;
  [SerializeField] private AudioAsset wooshSound;
  [SerializeField] private AudioAsset resultMusic;
  [SerializeField] private UIButton btn_quitToGlade;
  [SerializeField] private UIButton btn_retry;
  [SerializeField] private UIButton btn_nextLevel;
  [SerializeField] private UIButton btn_mapRoom;
  [SerializeField] private UIButton btn_levelSelect;
  [SerializeField] private GameObject cluesRemainingMessage;
  [SerializeField] private List<SerializedString> victorymessages = new List<SerializedString>();
  /// <summary>
  /// Static, so the rotation through victory messages carries on across activations and instances;
  /// with three messages, successive activations show indexes 0, 1, 2, 0 and so on.
  /// </summary>
  private static int victorymessageindexnumber = 0;
  
  [SerializeField] private UIPanel myPanel;
  
  [SerializeField] private GenericCutscene endCutscene;
  [SerializeField] private UILeaderboards uiLeaderboards;
  [SerializeField] private UILabel titlelabel;
  [SerializeField] private UILabel labelLevelNumberLabel;
  [SerializeField] private SerializedString labelLevelNum;
  [SerializeField] private SerializedString labelTutorial;
  [SerializeField] private MessageHook[] popupMessages;

  /// <summary>
  /// Copied from LevelSelection.IsRatingLevel on each activation; when true, leaving the screen
  /// first requests the rate-this-app popup.
  /// </summary>
  private bool doRate = false;
  /// <summary>
  /// Set by the popup start callback and cleared by the end callback; FadeToBlackWithEvent polls it
  /// while it is set.
  /// </summary>
  private bool hasMessage = false;
  /// <summary>
  /// Only assigned in the last branch of ConfigureFooterDisplay, where the Next button can be
  /// shown; SelectNextLevel reads it once the Next fade completes.
  /// </summary>
  private MazeRunner.Level nextLevel;

  /// <summary>
  /// True while AnimateIn runs; SkipAnimateIn returns at once when it is false.
  /// </summary>
  private bool animatingIn = false;
  /// <summary>
  /// Reset on each activation so the reward is offered at most once per showing of the screen,
  /// whether from AnimateIn or from the exit path.
  /// </summary>
  private bool displayedReward = false;
  /// <summary>
  /// Set by ManageTimeOut so DisplayReward stops waiting for an ad callback that is late.
  /// </summary>
  private bool timeOut = false;

  private List<UIButton> _footerButtons = null;
  /// <summary>
  /// Built lazily on first use, after the serialized buttons are assigned, so SetButtonsEnabled
  /// always acts on the same five buttons.
  /// </summary>
  private List<UIButton> footerButtons {
    get {
      if (_footerButtons == null) {
        _footerButtons = new List<UIButton>(new UIButton[] {
          btn_retry, 
          btn_quitToGlade, 
          btn_nextLevel, 
          btn_mapRoom, 
          btn_levelSelect
        });
      }
      return _footerButtons;
    }
  }
  

  protected override void Awake()
  {
    // Every ResultScreenSlide under this object is initialized once, here, before the base Awake
    // runs.
    foreach(var slide in GetComponentsInChildren<ResultScreenSlide>())
      slide.InitializeSlide();
      
    // In the tutorial the glade button is the only footer button shown, so it is re-anchored to
    // the bottom with no horizontal offset.
    if (LevelSelection.IsTutorial)
    {
      var anchor = btn_quitToGlade.gameObject.GetComponent<UIAnchor>();
	  anchor.side = UIAnchor.Side.Bottom;
	  anchor.pixelOffset.x = 0.0f;
    }
    
    base.Awake();
  }

  protected override void Activate()
  {
    // Every footer button is hidden at once; ConfigureFooterDisplay shows the right subset a frame
    // later, in DoActivate.
    btn_quitToGlade.gameObject.SetActive(false);
    btn_retry.gameObject.SetActive(false);
    btn_mapRoom.gameObject.SetActive(false);
    btn_nextLevel.gameObject.SetActive(false);	  
    btn_levelSelect.gameObject.SetActive(false);
    StartCoroutine(DoActivate());
  }
  private IEnumerator DoActivate()
  {
    // The real activation work, including base.Activate, is deferred by one frame.
    yield return null;

    doRate = LevelSelection.IsRatingLevel;
    
    base.Activate();
    
    displayedReward = false;
    
    titlelabel.text = (StringItem)victorymessages[victorymessageindexnumber];

    ++victorymessageindexnumber;
    victorymessageindexnumber %= victorymessages.Count;

    if (LevelSelection.IsTutorial)
    {
      labelLevelNumberLabel.text = (StringItem)labelTutorial;
    }
    else
    {
      labelLevelNumberLabel.text = (StringItem)labelLevelNum;
      MazeRunner.Level level = LevelSelection.currentLevel;
      labelLevelNumberLabel.SetParameter("LEVEL", new UnlocalizedStringItem(level.LevelName.Value, StringItem.Effect.ForcedUpper));

      MazeRunner.Area area = LevelSelection.CurrentlySelectedArea;
      // The level label has already had LEVEL filled in, so its text reads back the finished level
      // string. That string is wrapped in NGUI color markup after the area name, and the whole
      // label is uppercased.
      UnlocalizedStringItem areaLabel = new UnlocalizedStringItem(area.AreaName.value.Value + ": [D99E00]" + (string)labelLevelNumberLabel.text + "[-]", StringItem.Effect.ForcedUpper);

      labelLevelNumberLabel.text = areaLabel;

      uiLeaderboards.LoadLeaderboard(LevelSelection.currentLevel);
    }

    Music.CrossFadeMusic(resultMusic, 1.0f, 1.0f);

    myPanel.alpha = 0.0f;

    // These handlers are removed in Deactivate, so each activation keeps exactly one subscription
    // per button.
    btn_quitToGlade.onClick += ToGlade;
    btn_retry.onClick += ReloadLevel;
    btn_nextLevel.onClick += PlayNextLevel;
    btn_mapRoom.onClick += ToMapRoom;
    btn_levelSelect.onClick += ToMissionSelect;

    ConfigureFooterDisplay();

    // Must follow ConfigureFooterDisplay, because the message depends on whether the level select
    // button has just been made active.
    SetCluesRemainingInAreaMessage();

    // Started by name so SkipAnimateIn can stop it with StopCoroutine("AnimateIn").
    StartCoroutine("AnimateIn");

    NUFState resultState = LevelSelection.IsTutorial ? NUFState.TUTORIAL_RESULTS : NUFState.LEVEL_RESULTS;
    GlobalEvents.Invoke<NUFEvent>(new NUFEvent(resultState));
  }

  protected override void Deactivate()
  {
    base.Deactivate();

    // Releases the dim that AnimateIn requested under this same key.
    DimmingApi.ReleaseDim(this);

    AudioListener.volume = 1.0f;

    btn_quitToGlade.onClick -= ToGlade;
    btn_retry.onClick -= ReloadLevel;
    btn_nextLevel.onClick -= PlayNextLevel;
    btn_mapRoom.onClick -= ToMapRoom;
    btn_levelSelect.onClick -= ToMissionSelect;
  }

  void OnDestroy()
  {
    cluesPanel.OnDestroyCallback();
  }

  /// <summary>
  /// Every footer button is disabled or re-enabled through RequestDisable or ReleaseDisable, with
  /// this screen passed as the requester.
  /// </summary>
  void SetButtonsEnabled(bool enabled)
  {
    foreach(var button in footerButtons)
    {
      if (enabled)
        button.ReleaseDisable(this);
      else
        button.RequestDisable(this);
    }
  }

  /// <summary>
  /// There are three layouts. The tutorial shows only the glade button. When areas are waiting to
  /// unlock, it shows glade, retry and map room. Otherwise it shows glade and retry, plus Next if a
  /// later level in the same area still has clues, or level select if none does.
  /// </summary>
  void ConfigureFooterDisplay()
  {
    if(LevelSelection.IsTutorial)
    {
      btn_quitToGlade.gameObject.SetActive(true);
      btn_retry.gameObject.SetActive(false);
      btn_mapRoom.gameObject.SetActive(false);
      btn_nextLevel.gameObject.SetActive(false);  
      btn_levelSelect.gameObject.SetActive(false);
    }
    else if (MazeRunner.AreaLibrary.Instance.AreasToUnlock().Count > 0)
    {
      btn_quitToGlade.gameObject.SetActive(true);
      btn_retry.gameObject.SetActive(true);
      btn_mapRoom.gameObject.SetActive(true);
      btn_nextLevel.gameObject.SetActive(false);
      btn_levelSelect.gameObject.SetActive(false);      
    }
    else
    {
      MazeRunner.Level currentLevel = LevelSelection.currentLevel;
      var nextIncompleteLevelsInArea = GetNextIncompleteLevelsInSameArea(currentLevel);
      // The first match in area.Levels order is used. If levels 3 and 5 follow level 2 with clues
      // left, nextLevel is whichever of them comes first in that list.
      nextLevel = nextIncompleteLevelsInArea.Count > 0 ? nextIncompleteLevelsInArea[0] : null;
      bool nextExists = nextLevel != null;

      btn_quitToGlade.gameObject.SetActive(true);
      btn_retry.gameObject.SetActive(true);     
      btn_mapRoom.gameObject.SetActive(false);
      btn_nextLevel.gameObject.SetActive(nextExists);      
      btn_levelSelect.gameObject.SetActive(!nextExists);
    }
  }

  /// <summary>
  /// Keeps levels in the same area with a higher sequenceNumber that still have more than zero
  /// clues remaining, in list order.
  /// </summary>
  List<MazeRunner.Level> GetNextIncompleteLevelsInSameArea(MazeRunner.Level level)
  {
	  	MazeRunner.Area area = GetAreaFromLevel(level);
	  	List<MazeRunner.Level> incompletes = new List<MazeRunner.Level>();
	  	foreach(MazeRunner.Level areaLevel in area.Levels)
		{
			if(areaLevel.sequenceNumber > level.sequenceNumber && GetCluesRemainingInLevel(areaLevel)>0)
			{
				incompletes.Add(areaLevel);
			}
		}
		return incompletes;
  }
  
  int GetCluesRemainingInLevel(MazeRunner.Level level)
  {
  	// Counts down from a fixed 7. For example, 4 clue pickups plus 2 completed objectives leave 1;
  	// a result of 0 or less means the level is not treated as incomplete.
  	int clues = 7;
  	LevelData leveldata = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), level);
  	int cluesCollected = leveldata.GetNumberOfObjectsPickedup<PickupClue>();
	cluesCollected+=leveldata.GetCompletedObjectiveCount();
	return clues-cluesCollected;
  }
  
  /// <summary>
  /// Checks each top-level area's own levels, then its direct child areas, before moving to the
  /// next top-level area. It returns the first match, or null when nothing matches.
  /// </summary>
  MazeRunner.Area GetAreaFromLevel(MazeRunner.Level level)
  {
  	foreach(MazeRunner.Area area in MazeRunner.AreaLibrary.GetAreas())
  	{
  		if(area.Levels.Contains(level))
  		{
  			return area;
  		}
  		else
  		{
  			foreach(MazeRunner.Area childArea in area.ChildAreas)
	  		{
	  			if(childArea.Levels.Contains(level))
		  		{
		  			return childArea;
		  		}
	  		}
  		}
  	}
  	return null;
  }

  void SetCluesRemainingInAreaMessage()
  {
    if (LevelSelection.IsTutorial)
    {
      cluesRemainingMessage.gameObject.SetActive(false);
      return;
    }

    MazeRunner.Level currentLevel = LevelSelection.currentLevel;
    MazeRunner.Area currentArea = GetAreaFromLevel(currentLevel);
    MazeRunner.Area nextArea = MazeRunner.AreaLibrary.Instance.NextArea(currentArea);
    MazeRunner.Area playerCurrentMaxArea = SaveState.LoadPlayerData(SaveState.GetCurrentUserID()).HighestArea;

    // Shown only when the player is in their highest reached area, a next area exists and the
    // level select button was just made active.
    bool display = currentArea == playerCurrentMaxArea && nextArea != null && btn_levelSelect.gameObject.activeSelf;

    cluesRemainingMessage.gameObject.SetActive(display);
    if(display)
    {
      string label = WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Clue];

      int achieved = Mathf.RoundToInt(WalletHelper.Wallet.GetAchievement(label));
      int toArea = MazeRunner.AreaLibrary.Instance.CluesToArea(nextArea);

      // The achievement is rounded first. If 40 clues unlock the next area and 33.6 are achieved,
      // 40 - 34 = 6 is shown; "N0" formats it without decimals.
      int remaining = toArea - achieved;
      cluesRemainingMessage.gameObject.SetActive(true);
      UILabel remainingLabel = cluesRemainingMessage.GetComponentInChildren<UILabel>();
      StringItem value = new UnlocalizedStringItem(remaining.ToString("N0"), StringItem.Effect.NoEffect);
      remainingLabel.SetParameter("VALUE", value);
    }
  }

  void ToGlade()
  {
    ExitToGlade(IS_GladeOverview.GladeStartLocation.None);
  }
  void ReloadLevel()
  {
    // Retry and Next send the same "PlayAgain" event; Next differs only by selecting nextLevel
    // once the screen is black.
    StartCoroutine(FadeToBlackWithEvent("PlayAgain"));
  }
  void PlayNextLevel()
  {
    StartCoroutine(FadeToBlackWithEvent("PlayAgain", SelectNextLevel));
  }
  void ToMapRoom()
  {
    ExitToGlade(IS_GladeOverview.GladeStartLocation.MapRoom);
  }
  void ToMissionSelect()
  {
    ExitToGlade(IS_GladeOverview.GladeStartLocation.MissionSelect);
  }


  void ExitToGlade(IS_GladeOverview.GladeStartLocation location)
  {
    // The start location is set before the fade, so it is already in place when the "ToGlade"
    // event is sent.
    IS_GladeOverview.StartLocation = location;
    StartCoroutine(FadeToBlackWithEvent("ToGlade"));

  }
  void SelectNextLevel()
  {
    LevelSelection.SelectLevel(nextLevel);
  }

  IEnumerator FadeToBlackWithEvent(string eventName, System.Action callback = null)
  {   
    if(doRate)
    {
      RateThisAppPlugin.RequestRateThisApp(
        (string)new Localization.LocalizedStringItem("runner", "rate_popup_title", StringItem.Effect.NoEffect),
        (string)new Localization.LocalizedStringItem("runner", "rate_popup_description", StringItem.Effect.NoEffect), 
        (string)new Localization.LocalizedStringItem("runner", "rate_popup_never", StringItem.Effect.NoEffect),
        (string)new Localization.LocalizedStringItem("runner", "rate_popup_yes", StringItem.Effect.NoEffect), 
        (string)new Localization.LocalizedStringItem("runner", "rate_popup_later", StringItem.Effect.NoEffect),
        "YOUR_APP_STORE_ID",
        (RateThisAppResponse.RatingResponse response) => { Debug.Log("Rating done!"); });
    }

    yield return null;
    Debug.Log(string.Format("[RESULT] Exiting result screen with event '{0}'", eventName));
    // Any running intro is snapped to its final state before the exit sequence continues.
    SkipAnimateIn(); // Skip if animating in is still going

    // Disabling the buttons keeps a second press from starting another exit coroutine.
    SetButtonsEnabled(false);

    MessageHookUtils.DisplaySequentially(popupMessages,
      () => { hasMessage = true; },
      () => { hasMessage = false; });
    while (hasMessage)
      yield return null;

    // If AnimateIn already showed the reward, displayedReward makes this pass return without
    // waiting.
    yield return StartCoroutine("DisplayReward");

    // The fade to full alpha ignores time scale. The callback runs after it completes and before
    // the event, so the next level is selected while the screen is black.
    yield return NGUIFader.FadeAlpha(1.0f, 0.35f, true /* ignore time */ );
    if (callback != null)
      callback();

    SendEvent(eventName);
  }

  /// <summary>
  /// Saves, because AnimateIn's own save may not have run yet. It then stops the coroutines started
  /// by name, forces full alpha, jumps each slide to its end state and enables the buttons.
  /// </summary>
  void SkipAnimateIn()
  {
    if (!animatingIn) return;

    SaveImplementation.Save();

    StopCoroutine("DoFadeIn");
    StopCoroutine("DisplayReward");
    StopCoroutine("AnimateIn");

    myPanel.alpha = 1.0f;

    SkipSlide(timePanel);
    SkipSlide(cluesPanel);
    SkipSlide(topRunnersPanel);

    SetButtonsEnabled(true);
    animatingIn = false;
  }
  /// <summary>
  /// Stops the slide's coroutines and samples both its animation and its display at their end.
  /// </summary>
  void SkipSlide(ResultScreenSlide slide)
  {
    slide.StopAllCoroutines();
    slide.SampleAnimationEnd();
    slide.SampleDisplayEnd();
  }

  IEnumerator AnimateIn()
  {
    animatingIn = true;

    CameraFader.Fade(CameraFader.Type.Game, 1.0f, 0.0f);
    yield return null;

    endCutscene.Play(true);
    // Waits 3.5 seconds of cutscene before dimming and fading the panel in.
    yield return new WaitForSeconds(3.5f);

    DimmingApi.RequestDim(this, myPanel, false);

    yield return FadeIn();

    SaveImplementation.Save();
    AudioPlayer.Blast(wooshSound);

    yield return timePanel.AnimateIn();
    yield return timePanel.Display();

    yield return new WaitForSeconds(0.5f);

    AudioPlayer.Blast(wooshSound);
    yield return new WaitForSeconds(0.05f);
    AudioPlayer.Blast(wooshSound);
    yield return cluesPanel.AnimateIn();
    yield return cluesPanel.Display();
    
    yield return new WaitForSeconds(0.05f);

    // Top runners are shown when the social service is available, and either this is not the
    // tutorial or the player is not logged in.
    bool showTopRunners = UserData.SocialWrapper.IsAvailable && (!LevelSelection.IsTutorial || !UserData.SocialWrapper.IsLoggedIn);
    if (showTopRunners)
    {
      AudioPlayer.Blast(wooshSound);
      yield return topRunnersPanel.AnimateIn();
      yield return topRunnersPanel.Display();
      yield return new WaitForSeconds(0.5f);
    }

    // Offers the reward before the buttons become usable; the exit path does the same in case the
    // intro was skipped.
    yield return StartCoroutine("DisplayReward");

    SetButtonsEnabled(true);
    animatingIn = false;
  }
  
  /// <summary>
  /// Waits until the ad callback sets continue_ or ManageTimeOut sets timeOut, whichever comes
  /// first. A callback that arrives after the timeout still grants the currency.
  /// </summary>
  IEnumerator DisplayReward()
  {
    bool continue_ = true;
    if (!displayedReward && AdManager.RewardAvailable)
    {
      Debug.Log("[RESULT] Playing reward");
      displayedReward = true;
      // Records on LoadingToGlade that a reward played during this result screen.
      LoadingToGlade.showedReward = true;
      continue_ = false;

      timeOut = false;
      StartCoroutine("ManageTimeOut");
      AdManager.PlayReward((bool r, string currencyType, int amount) => 
      {
        continue_ = true;
        if (currencyType != null)
        {
          // The reward is granted by buying, through the wallet, a product whose benefit is the
          // rewarded currency and amount; the save then persists it.
          Product rewardProduct = new Product("kiip");
          rewardProduct.Benefit.Currency.Add(currencyType, amount);

          WalletHelper.Wallet.Buy(rewardProduct, (productResult, costResult) => { });

          SaveImplementation.Save();
          Debug.Log("[RESULT] Rewarded: " + amount + " " + currencyType);
        }

        Debug.Log("[RESULT] Reward finished.");
      });
    }

    while (!continue_ && !timeOut)
      yield return null;
  }

  IEnumerator ManageTimeOut()
  {
    // After 1.5 seconds the wait for the reward ends even if the callback has not come; timeOut is
    // cleared again before each reward starts.
    var t = new Timer(1.5f, true);
    while (t)
    {
      yield return null;
    }

    timeOut = true;
  }
  Coroutine FadeIn()
  {
    return StartCoroutine("DoFadeIn");
  }

  private IEnumerator DoFadeIn()
  {
    // Alpha follows the timer's progress over 0.3 seconds and is set to exactly 1 afterwards,
    // since the last frame's progress can fall short of 1.
    var t = new Timer(0.3f, true);
    while (t)
    {
      myPanel.alpha = t.progress;
      yield return null;
    }
    myPanel.alpha = 1.0f;
  }
}
