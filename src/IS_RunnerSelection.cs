/*
 * Runs a runner selection screen. Activate starts loading the ordered character list once the
 * catalogues finish, fades the panel in and shows the selected character's stats. ToNextRunner and
 * ToPreviousRunner step through that list by clamped index, but only while no named blocker (the
 * message sequence or rename mode) is held. While RunnerDisplay animates, every button is disabled
 * under one shared token. When an animation finishes and the wallet holds an achievement named
 * after the displayed character, the run button fades in and that character is saved as current.
 * Rename mode swaps runnerObjects for renameObjects and polls the touch keyboard each frame
 * through a profanity filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IS_RunnerSelection : IS_GladeLocation { 

	/// <summary>
	/// Name this screen holds in blockers while its messages play; "rename" is the other name used.
	/// </summary>
	private const string MESSAGE_BLOCKER_ID = "messages";
    private Action<MazeRunnerCharacterAsset> buttonAction;
    private MazeRunnerCharacterAsset selectedCharacter;
    private MazeRunnerCharacterAsset displayedCharacter;
    /// <summary>
    /// Rebuilt by DoGetAllCharacters; its order defines next/previous stepping and every index
    /// lookup.
    /// </summary>
    private List<MazeRunnerCharacterAsset> allCharacterAssets = new List<MazeRunnerCharacterAsset>();
    private Goods.Catalogues catalogues;
    /// <summary>
    /// maxStamina and maxSpeed hold the largest stat across allCharacterAssets, set by
    /// CalculateMaxStats; both start at 0, so an empty list or all-negative stats leaves 0.
    /// </summary>
    private float maxStamina;
    private float maxSpeed;
    
    [SerializeField]
    private TextAsset characterStats;

    [SerializeField]
    private UIButton button_run;

    [SerializeField]
    private UIButton button_close;
    
    [SerializeField]
    private UILabel label_runner_name;
    
    [SerializeField]
    private SerializedString run_label_run;

    [SerializeField]
    private UIButton button_rename;

    [SerializeField]
    private UILabel label_new_name;
    
    [SerializeField]
    private UIButton button_rename_back;
    
    [SerializeField]
    private UIButton button_rename_ok;

    [SerializeField]
    private GameObject statsSpecialRoot;

    [SerializeField]
    private GameObject[] runnerObjects;

    [SerializeField]
    private GameObject[] renameObjects;

    [SerializeField]
    private UIAnimationPlayer anim_in;

    [SerializeField]
    private UIAnimationPlayer anim_out;

	[SerializeField]
	private MessageHook[] messages;

    private UIPanel[] _uiPanels;
    private UIPanel[] uiPanels
    {
        // Found on first read and cached; GetComponentsInChildren without an argument skips
        // inactive children.
        get { return _uiPanels ?? (_uiPanels = GetComponentsInChildren<UIPanel>()); }
    }
    
    private RunnerDisplay _runnerDisplay;
    private RunnerDisplay runnerDisplay
    {
        // Looked up by tag on first read and cached in _runnerDisplay.
        get { return _runnerDisplay ?? (_runnerDisplay = Hierarchy.GetComponentWithTag<RunnerDisplay>()); }
    }

    // Helper property to get at the playerData
    private PlayerData playerData
    {
        get
        {
            // Each read calls LoadPlayerData again for the current user id; nothing is cached in
            // this class.
            return SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
        }
    }

    // The abstraction of "selectedCharacter" for SaveState.
    private MazeRunnerCharacterAsset SelectedCharacter
    {
        get
        {
            // Falls back to the saved current character only while no selection is held; after the
            // first read, or after SetCurrentCharacter, the stored value wins.
            if (selectedCharacter == null)
            {
                selectedCharacter = playerData.CurrentCharacter;
            }
            return selectedCharacter;
        }
    }
    
    /// <summary>
    /// Empty default delegate, so it can be invoked without a null check.
    /// </summary>
    public Action<bool> OnRenameScreen = delegate{};
    
    /// <summary>
    /// Also starts with an empty handler, so the DisplayedCharacter setter can raise it
    /// unconditionally.
    /// </summary>
    public event Action<MazeRunnerCharacterAsset> onDisplayedCharacterChanged = (character) => {};
    
    public MazeRunnerCharacterAsset DisplayedCharacter
    {
        get { return displayedCharacter; }
        // Raises onDisplayedCharacterChanged on every assignment, even when the value is
        // unchanged.
        set{ displayedCharacter = value; onDisplayedCharacterChanged(displayedCharacter); }
    }

    private int DisplayedCharacterIndex
    {
        // Gives -1 when the displayed character is not in the list; ToNextRunner would then
        // request index 0.
        get { return allCharacterAssets.IndexOf(DisplayedCharacter); }
    }

    [SerializeField]
    private RunnerStatsUnit statsUnit;

    /// <summary>
    /// One shared token for RequestDisable and ReleaseDisable, so each release on a button pairs
    /// with this screen's request.
    /// </summary>
    private object allBlocker = new object();
    /// <summary>
    /// Switching is allowed only while this is empty; RequestBlockSwitch skips duplicates, so one
    /// ReleaseBlockSwitch clears a name.
    /// </summary>
    private List<string> blockers = new List<string>();
    
    private TouchScreenKeyboard keyboard;
    private bool renameWasVisible;

    private bool AllowedToSwitchCharacters {
        get { return blockers.Count == 0; }
    }

    private void RequestBlockSwitch (string blocker) {
        if (!blockers.Contains(blocker))
            blockers.Add(blocker);
    }

    private void ReleaseBlockSwitch (string blocker) {
        blockers.Remove(blocker);
    }

    protected override void Awake()
    {
        base.Awake();
        // Puts the saved current character on the display before the screen is ever activated.
        runnerDisplay.SetCurrentCharacter(playerData.CurrentCharacter);
    }

    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so each enable cycle holds exactly one
        // subscription per event.
        button_run.onClick += OnRunButton;
        button_close.onClick += OnCloseButton;
        button_rename.onClick += OnRenameButton;
        button_rename_back.onClick += OnRenameBackButton;
        button_rename_ok.onClick += OnRenameOkButton;

        runnerDisplay.onAnimationStart += OnDisplayAnimationStart;
        runnerDisplay.onAnimationFinish += OnDisplayAnimationFinish;
    }

    private void OnDisable()
    {
        button_run.onClick -= OnRunButton;
        button_close.onClick -= OnCloseButton;
        button_rename.onClick -= OnRenameButton;
        button_rename_back.onClick -= OnRenameBackButton;
        button_rename_ok.onClick -= OnRenameOkButton;
        
        runnerDisplay.onAnimationStart -= OnDisplayAnimationStart;
        runnerDisplay.onAnimationFinish -= OnDisplayAnimationFinish;
    }

    public void SetCurrentCharacter(MazeRunnerCharacterAsset character)
    {
        selectedCharacter = character;
    }

    protected override void Activate()
    {
        base.Activate();
        // Order matters: buttons are blocked before anything shows and stay blocked until
        // runnerDisplay reports an animation finish.
        GlobalEvents.Invoke(new NUFEvent(NUFState.RUNNER_SELECT));
        GetAllCharacters();
        CalculateMaxStats();

        StartCoroutine("FadePanelIn");
        RequestBlockAllButtons();
        HideRunButton();
        // Passing false updates the stats without animating the display; FadePanelIn shows the
        // model once the fade-in is done.
        ShowCharacterProps(SelectedCharacter, false);
        
        // Resets rename mode on entry; with renameWasVisible already false this fires no
        // OnRenameScreen event.
        ToggleRenameScreen(false);
    }

    protected override void Deactivate()
    {
        StartCoroutine("FadePanelOut");
        // Puts the saved current character back on the display, so a browsed but unowned runner is
        // not left showing.
        runnerDisplay.ShowCharacter(playerData.CurrentCharacter, 1f);
    }
    
    private IEnumerator WaitForInit()
    {
        yield return GetAllCharacters();
        StartCoroutine("FadePanelIn");
        ShowCharacterProps(SelectedCharacter, false);
        
        ToggleRenameScreen(false);
    }
    
    private void RequestBlockAllButtons()
    {
        // The true argument includes inactive buttons, so hidden ones such as the run button are
        // blocked as well.
        foreach( UIButton btn in GetComponentsInChildren<UIButton>(true) ){
            btn.RequestDisable(allBlocker);
        }
    }
    
    private void ReleaseBlockAllButtons()
    {
        foreach( UIButton btn in GetComponentsInChildren<UIButton>(true) ){
            btn.ReleaseDisable(allBlocker);
        }
    }
    
    private void OnDisplayAnimationStart()
    {
        RequestBlockAllButtons();
    }

    private void OnDisplayAnimationFinish()
    {
        ReleaseBlockAllButtons();
        // The run button is only reconsidered once an animation has finished.
        CheckRunButtonState();
    }

    private void CalculateMaxStats()
    {
        // Example: stamina values 3, 5 and 4 give maxStamina 5; speed is scanned the same way.
        maxStamina = 0;
        foreach( MazeRunnerCharacterAsset asset in allCharacterAssets){
            if(asset.Stats.Stamina > maxStamina){
                maxStamina = asset.Stats.Stamina;
            }
        }
        maxSpeed = 0;
        foreach( MazeRunnerCharacterAsset asset in allCharacterAssets){
            if(asset.Stats.Speed > maxSpeed){
                maxSpeed = asset.Stats.Speed;
            }
        }
    }

    public bool NextCharacterExists(MazeRunnerCharacterAsset character) {
        // Compares references with the last element; an empty list throws
        // ArgumentOutOfRangeException.
        return character != allCharacterAssets[allCharacterAssets.Count - 1];
    }

    public bool PreviousCharacterExists(MazeRunnerCharacterAsset character) {
        // Same reference check against the first element; an empty list throws here too.
        return character != allCharacterAssets[0];
    }

    private IEnumerator FadePanelIn() {
        UIPanel myPanel = GetComponentInChildren<UIPanel>();
        // Hidden for the first frame while anim_in starts.
        myPanel.alpha = 0.0f;
        anim_in.Play();

        yield return null;	//	fixes 1 frame glitch where screen appears for a short time without loading screen.

        myPanel.alpha = 1.0f;
        // Waits anim_in.duration minus the frame already spent above, then one more frame before
        // showing the character.
        Timer t = new Timer(anim_in.duration - Time.deltaTime);
        while(t) {
            yield return null;
        }
        
        yield return null;
        runnerDisplay.ShowCharacter(SelectedCharacter,-1f);
        
        // Messages play one after another; OnMessagesStarted and OnMessagesStopped hold and
        // release the switch blocker around them.
        MessageHookUtils.DisplaySequentially(messages, OnMessagesStarted, OnMessagesStopped);
    }
    
	private void OnMessagesStarted()
	{
        RequestBlockSwitch(MESSAGE_BLOCKER_ID );
	}
	
	private void OnMessagesStopped()
	{
        ReleaseBlockSwitch( MESSAGE_BLOCKER_ID );
	}

    private IEnumerator FadePanelOut() {
        // Waits for anim_out, then one frame, before sending "Back".
        yield return anim_out.Play();
        yield return null;
        SendEvent("Back");
    }

    private Coroutine GetAllCharacters()
    {
        // Returns the Coroutine so callers can yield on it, as WaitForInit does.
        return StartCoroutine( DoGetAllCharacters() );
    }

    private IEnumerator DoGetAllCharacters()
    {
        catalogues = Hierarchy.GetComponentWithTag<Goods.Catalogues>("Catalogues");
        // Polls once per frame; the character list is read only after the catalogues report
        // Finished.
        while( !catalogues.Finished ){
            yield return null;
        }
        allCharacterAssets.Clear();
        foreach(CharacterAsset ca in CharacterAssetAPI.GetCharacters()) {
            // Each CharacterAsset is cast to MazeRunnerCharacterAsset; any other type throws
            // InvalidCastException.
            allCharacterAssets.Add((MazeRunnerCharacterAsset)ca);
        }
        // After a reload, the displayed character is reset to the current selection.
        DisplayedCharacter = SelectedCharacter;
    }

    public void ToNextRunner()
    {
        // Ignored while any blocker name is held, such as during messages or rename mode.
        if( !AllowedToSwitchCharacters ) return; 
        DisplayCharacterAtIndex( DisplayedCharacterIndex + 1 );
    }

    public void ToPreviousRunner()
    {
        if( !AllowedToSwitchCharacters ) return; 
        DisplayCharacterAtIndex( DisplayedCharacterIndex - 1 );
    }
    
   
    private void DisplayCharacterAtIndex( int displayIndex ) 
    {
        // The upper bound is the index of the last element, normally Count - 1. Example: with 5
        // runners, a request for 5 clamps to 4, matches the displayed index and returns, so
        // stepping past either end does nothing.
        displayIndex = Mathf.Clamp( displayIndex, 0, allCharacterAssets.IndexOf(allCharacterAssets[allCharacterAssets.Count - 1]) );
        if( displayIndex==DisplayedCharacterIndex ) return; 
        MazeRunnerCharacterAsset character = allCharacterAssets[displayIndex];
        ShowCharacterProps(character);
    }
    
    private void OnRunButton()
    {
        StartRun(SelectedCharacter);
    }

    private void OnRenameButton()
    {
        ToggleRenameScreen(true);
    }
    
    private void OnUpgradeButton()
    {
        GlobalEvents.Invoke(new Popups.ShoppingPopupRequest(ShoppingPopup.ProductType.UPGRADES, pop=>{
        }));
    }

    private void OnCloseButton()
    {
        StartCoroutine("FadePanelOut");
    }

    private void SelectCharacter(MazeRunnerCharacterAsset character)
    {
        playerData.CurrentCharacter = character;
    }

    private void StartRun(MazeRunnerCharacterAsset selected)
    {
        SendEvent("Play");
    }
    
    private void CheckRunButtonState()
    {
        // Ownership is a wallet achievement keyed by the asset name. An owned character becomes
        // current and is saved as soon as it has been displayed, without pressing run.
        bool isUnlocked = playerData.Wallet.HasAchievement( DisplayedCharacter.name );
        if( isUnlocked ){
            StartCoroutine(FadeAndActivateButton(button_run));
            playerData.CurrentCharacter = DisplayedCharacter;
            SaveState.SavePlayerData( SaveState.GetCurrentUserID() );
        }
    }
    
    private IEnumerator FadeAndActivateButton(UIButton button)
    {
        // The true argument includes inactive children, because the button is still inactive at
        // this point.
        UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget widget in widgets) {
            widget.alpha = 0;
        }
        // One frame passes at alpha 0 before the button is activated, so it never appears at full
        // alpha.
        yield return null;
        button.gameObject.SetActive(true);
        // Alpha follows t.progress over 0.1 seconds, then is set to 1 so the button ends fully
        // opaque.
        Timer t = new Timer(0.1f);
        while (t) {
            foreach (UIWidget widget in widgets) {
                widget.alpha = t.progress;
            }
            yield return null;
        }
        
        foreach (UIWidget widget in widgets) {
            widget.alpha = 1;
        }
    }

    
    public void ShowCharacterProps(MazeRunnerCharacterAsset selected, bool showCharacter=true)
    {
        StartCoroutine( DoShowCharacterProps(selected,showCharacter) );
    }

    private IEnumerator DoShowCharacterProps(MazeRunnerCharacterAsset selected, bool showCharacter=true)
    {
        // Stays hidden until CheckRunButtonState runs after any display change.
        HideRunButton();
        DisplayedCharacter = selected;
        statsUnit.UpdateDisplay(DisplayedCharacter);

        // Waits on ShowCharacter only when the model differs; otherwise it goes straight to the
        // ownership check.
        if( showCharacter && runnerDisplay.CurrentCharacter!=selected )
        {
            yield return runnerDisplay.ShowCharacter(selected);
        }
        
        CheckRunButtonState();
        SetupRenameButton();
    }
    
    private void HideRunButton()
    {
        button_run.gameObject.SetActive(false);
    }

    private void SetupRenameButton()
    {
        bool canRename = playerData.Wallet.HasAchievement( DisplayedCharacter.name );
        // Shown only when the character is owned and its asset allows renaming.
        button_rename.gameObject.SetActive(canRename && DisplayedCharacter.CanRenameCharacter);
    }

    private void UpdateStatIndicators (MazeRunnerCharacterAsset selected) {
        statsUnit.UpdateDisplay(selected);
    }
    
    private void ToggleRenameScreen(bool renameVisible)
    {
        // Stops any earlier poll first, so at most one UpdateRename runs at a time.
        StopCoroutine("UpdateRename");
        
        if( renameVisible ){
            // hideInput hides the keyboard's own text field; label_new_name shows the text
            // instead.
            TouchScreenKeyboard.hideInput = true;
            keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.ASCIICapable, false, false, false);
            label_new_name.text = DisplayedCharacter.Name;
            StartCoroutine("UpdateRename");
        }
        else {
            TouchScreenKeyboard.hideInput = false;
        }
        
        foreach(GameObject go  in renameObjects) {
            go.SetActive(renameVisible);
        }

        foreach(GameObject go in runnerObjects) {
            go.SetActive(!renameVisible);
        }
        
        // The event and the "rename" blocker change only on a real transition, so repeated calls
        // with the same value do nothing here.
        if( renameVisible != renameWasVisible ){
            OnRenameScreen(renameVisible);
            renameWasVisible = renameVisible;
            string blocker = "rename";
            if( renameVisible )
                RequestBlockSwitch( blocker );
            else
                ReleaseBlockSwitch( blocker );
        }
        
    }

    private void OnRenameBackButton()
    {
        if( keyboard!=null ){
            keyboard.active = false;
        }
        ToggleRenameScreen(false);
    }

    private void OnRenameOkButton()
    {
        keyboard.active = false;
        // Matches the lowercased new name against HOME_ENTERTAINMENT_TEXT. While the "home_ent"
        // achievement is below 1, a match gifts coins and two achievements and shows a popup
        // instead of renaming. Granting "home_ent" makes this a one-time gift.
        if (MazeRunner.GameCore.HOME_ENTERTAINMENT_TEXT.Contains(label_new_name.text.Value.ToLower()) && WalletHelper.Wallet.GetAchievement("home_ent") < 1f) {
            Goods.Product homeEntertainment = new Goods.Product("homeEntertainment");
            homeEntertainment.Benefit = new Goods.Benefit();
            homeEntertainment.Benefit.Currency.Add(WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Coin], MazeRunner.GameCore.HOME_ENTERTAINMENT_PRICE);
            homeEntertainment.Benefit.Achievements.Add("char_runner_6", 1);
            homeEntertainment.Benefit.Achievements.Add("home_ent", 1);
            WalletHelper.Wallet.Gift(homeEntertainment);
            GlobalEvents.Invoke(new Goods.TransactionEvent (homeEntertainment));
            
            GlobalEvents.Invoke(new Popups.HomeEntertainmentPopupRequest(result=>{
	        	result.popup.Remove();
	        }));
        }
        else {
            // Writes the label text, which UpdateRename has already passed through the filter, to
            // both the asset and the runner name label.
            DisplayedCharacter.Name = label_new_name.text;
            label_runner_name.text = label_new_name.text;
        }
        ToggleRenameScreen(false);
    }

    private IEnumerator UpdateRename()
    {
        if (filter == null)
            filter = new ProfanityFilter(true);
        // Seeds the keyboard with the character's current name.
        keyboard.text = (string)DisplayedCharacter.Name;
        while (true) {
            // Each frame the raw keyboard text is filtered, and only the filtered text reaches the
            // label.
            string currentText = filter.FilterInput(keyboard.text);
            label_new_name.text = new UnlocalizedStringItem(currentText, StringItem.Effect.NoEffect);
            
            // Both handlers call ToggleRenameScreen(false), which stops this coroutine by name.
            if( keyboard.done ){
                TouchScreenKeyboard.hideInput = false;
                if (keyboard.wasCanceled) {
                    OnRenameBackButton();
                }
                else {
                    OnRenameOkButton();
                }
            }
            yield return null;
        }
    }
    
    private ProfanityFilter filter;
}
