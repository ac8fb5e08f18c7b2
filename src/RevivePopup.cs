/*
 * Offers a gem-priced revive after death, and the price doubles with each revive taken. Global
 * events feed its state: a power-revive pickup starts a discount timer, run start loads the
 * free-revive allowance and timer, and each death fixes whether the discount or a free revive
 * applies. On activation it waits a delay that depends on the death reason, then shows a random
 * title and the price. Outside the tutorial it runs a countdown that cancels on timeout.
 * Confirming either revives for free or buys with gems, and restarts the countdown if a
 * buy-currency popup had to open.
 */
using UnityEngine;
using System.Collections;

using static Localization;
using MazeRunner;
using Goods;

public class RevivePopup : GUIInterfaceScreen
{
    /// <summary>
    /// The power-revive discount is checked before the free revive. Otherwise the base gem cost
    /// doubles once per earlier revive and is capped; with a base of 10 after two revives this
    /// gives 40, unless the cap is lower.
    /// </summary>
    private int currentCost
    {
	    get
	    {
		    if(reduce)
		    {
			    return (int)GameCore.REVIVE_POWER_COST;
		    }
		    else if(reduceMore)
		    {
			    // Free vive 
			    return 0;
		    }
		    int first = (int)GameCore.REVIVE_POPUP_GEM_COST.Value;
		    for(int i=0;i<reviveCount;i++)
		    {
			    first *= 2;
		    }
		    return Mathf.Min(first,(int)GameCore.REVIVE_POPUP_GEM_MAX.Value);
	    }
    }
	
	[SerializeField] private UISlider	sldrCountdown;
	[SerializeField] private UILabel	lblCost;
	[SerializeField] private UILabel	lblTitle;
	[SerializeField] private UIButton	buttonRevive;
	[SerializeField] private UIButton	buttonQuit;
	[SerializeField] private GameObject cost;
	
	[SerializeField] private GameObject backgroundElements_main;
	[SerializeField] private GameObject backgroundElements_tutorial;
	
	[SerializeField] private string[] randomizedGamoverTitles;

	[SerializeField] private UIPanel pnlContainer;
	
    /// <summary>
    /// Drives the price doubling in currentCost, so it must only grow after a revive has actually
    /// gone through.
    /// </summary>
    private int reviveCount = 0;
	/// <summary>
	/// Stops a second purchase once a revive is confirmed; cleared each time the popup is shown.
	/// </summary>
	private bool hasConfirmed = false;
    private UIPanel panel;
    private bool reduce = false;
    private bool reduceMore = false;
    /// <summary>
    /// Free revives left. OnDied decrements it after HasFreevive is read, so an allowance of 1
    /// still makes the current death free and the next one not.
    /// </summary>
    private int freeviveAid = 0;

    private UIPanel Panel
    {
        get
        {
            // Parent panel found on first use and cached; it is the panel handed to the dimming
            // request.
            return panel ?? (panel = gameObject.GetComponentInParents<UIPanel>());
        }
    }

    private Timer reviveReduction { get; set; }
    private Timer freevive { get; set; }
    private RunnerDiedEvent.Reason dieReason;

    protected override void Awake()
	{
		base.Awake();
		GlobalEvents.Subscribe<RunnerPickupEvent>(OnPickup);
		GlobalEvents.Subscribe<RunnerDiedEvent>(OnDied);
		GlobalEvents.Subscribe<RunnerBeginEvent>(OnBegin);
		buttonRevive.onClick += OnConfirmClicked;
		buttonQuit.onClick += OnQuitClicked;
	}
	
	void OnEnable()
	{
		// Check for Tutorial
		bool isTutorial = LevelSelection.IsTutorial;
		backgroundElements_main.SetActive(!isTutorial);
		backgroundElements_tutorial.SetActive(isTutorial);
	}

    void OnDestroy()
	{
		GlobalEvents.Unsubscribe<RunnerPickupEvent>(OnPickup);
		GlobalEvents.Unsubscribe<RunnerDiedEvent>(OnDied);
		GlobalEvents.Unsubscribe<RunnerBeginEvent>(OnBegin);
		buttonRevive.onClick -= OnConfirmClicked;
		buttonQuit.onClick	 -= OnQuitClicked;
	}

    void OnBegin(RunnerBeginEvent evt)
    {
        ManageFreeVive();
    }

    private void ManageFreeVive()
    {
        PlayerData pd = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
        freeviveAid = (int)pd.CurrentCharacter.Stats.FreeViveAid;
        freevive = new Timer(WalletHelper.GetPerkValue(WalletHelper.UpgradeTypes.Freevive));
    }

    void OnPickup(RunnerPickupEvent evt)
	{
		if(evt.PickupType == Pickup.Type.PowerRevive)
		{
			reviveReduction = new Timer((float)GameCore.POWERREVIVE_DURATION_MIN + WalletHelper.GetUpgradeValue(WalletHelper.UpgradeTypes.PowerRevive));
		}
	}
	void OnDied(RunnerDiedEvent evt)
    {
        dieReason = evt.reason;
		// Fixed at the moment of death so the shown price and the free check at confirm use the
		// state from then, not from when the button is pressed.
		reduce = !reviveReduction.expired;
        reduceMore = HasFreevive;
        freeviveAid--;
        backgroundElements_main.SetActive(true);
		backgroundElements_tutorial.SetActive(false);
    }

    private bool HasFreevive
    {
        get
        {
            return freeviveAid > 0 || !freevive.expired;
        }
    }

	protected override void Activate()
	{
        StartCoroutine("WaitAndRevive");
    }

    IEnumerator WaitAndRevive()
    {
        // A griever hit waits 4 seconds and any other death 1.5 seconds; base.Activate and all
        // popup setup run only after this wait.
        Timer t = new Timer(dieReason == RunnerDiedEvent.Reason.GRIEVER_HIT ? 4f : 1.5f);
        while (t)
        {
            yield return null;
        }
        
        base.Activate();
        lblTitle.text = new LocalizedStringItem("runner", randomizedGamoverTitles[UnityEngine.Random.Range(0,randomizedGamoverTitles.Length)],	StringItem.Effect.ForcedUpper);

		lblCost.text	= new UnlocalizedStringItem(currentCost.ToString("n0"),StringItem.Effect.NoEffect);

		hasConfirmed	= false;

		DimmingApi.RequestDim(this, Panel, false);
		// The tutorial hides the countdown, the price and the quit button, leaving only the revive
		// button.
		if (!LevelSelection.IsTutorial)
		{
			StartCoroutine("doCountDown");
			sldrCountdown.gameObject.SetActive(true);
			cost.SetActive(true);
		}
		else
		{
			sldrCountdown.gameObject.SetActive(false);
			cost.SetActive(false);
			buttonQuit.gameObject.SetActive(false);	
		}
		StartCoroutine(doFadeIn());
	}

	protected override void Deactivate()
	{
		base.Deactivate();
		DimmingApi.ReleaseDim(this);
		StopCoroutine("doCountDown");
	}

	IEnumerator doFadeIn()
	{
		Timer t = new Timer(0.5f, true);  //.5 second timer
		pnlContainer.alpha = 0;
		while (t)
		{
			yield return null;
			pnlContainer.alpha = t.progress;
		}
	}
	
	IEnumerator doCountDown()
	{
		Timer t = new Timer((float)GameCore.REVIVE_POPUP_VISIBLE_TIME, true);
		while(t)
		{
			yield return null;
			// The slider drains from 1 to 0 over the visible time; if the timer runs out the popup
			// cancels itself.
			sldrCountdown.value = 1-t.progress;
		}
		SendEvent("Cancel");
	}
	
	public void OnConfirmClicked()
	{
		// The tutorial and a free revive skip the purchase entirely and report a revive costing 0.
		if (LevelSelection.IsTutorial || reduceMore)
		{
			hasConfirmed = true;
			reviveCount ++;
			GlobalEvents.Invoke<RunnerReviveEvent>(new RunnerReviveEvent("tutorial",0));
			SendEvent("Next");
		}
		else if(!hasConfirmed)
		{
			Product revive = new Product("revive");
			revive.Identifier = "spend gems on revive";
			revive.Cost.Currency.Add(WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Gem],(float)currentCost);
			
			// Halted while the purchase is pending so a timeout cannot cancel mid-transaction; a
			// failed purchase restarts it once the buy popup completes.
			StopCoroutine("doCountDown");
			
			WalletHelper.Wallet.Buy(revive, OnTransactionCallback);
		}
        // Cleared after every click, so a discount or free revive covers at most one confirmation.
        reduce = false;
        reduceMore = false;
    }

    private void OnQuitClicked()
    {
        // Both buttons are unhooked before cancelling, so no further click on this popup acts.
        buttonQuit.onClick -= OnQuitClicked;
        buttonRevive.onClick -= OnConfirmClicked;
        SendEvent("Cancel");
    }
    
	private void OnTransactionCallback(Product product, Cost cost)
	{
		Debug.Log(this+" TRANSACTION CALLBACK "+product.Identifier);
		if(cost == null) // Sucess, otherwise a buy gems popup will show up which will override the call back if succesful
		{
			// The event reads currentCost before reviveCount is increased, so the reported cost
			// equals the price just paid.
			GlobalEvents.Invoke<RunnerReviveEvent>(new RunnerReviveEvent("gem",currentCost));
			hasConfirmed = true;
			reviveCount ++;
			SendEvent("Next");		
		}
		// If we did not have enough funds the buy currency popup will open, by hooking into
		// the oncomplete method we can start the countdown again when the buy popup was closed (whether succesful or not)
		else
		{
			Popups.BuyCurrencyPopupRequest buyRequest = 
				new Popups.BuyCurrencyPopupRequest(WalletHelper.CurrencyTypes.Gem, product, new LocalizedStringItem("runner","buycurrency_gems_character_revive"));

			buyRequest.onComplete += () => {
				StartCoroutine("doCountDown");
			};
			
			GlobalEvents.Invoke<Popups.BuyCurrencyPopupRequest>(buyRequest);
		}
	}
}
