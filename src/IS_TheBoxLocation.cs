/*
 * Box location screen with a main panel and a daily gift panel. Activate refreshes the view, opens
 * the elevator and crate when DailyGiftManager has a reward, and registers a gift indicator that
 * opens the daily panel. It also plays queued messages and tracks them in hasPopup. Opening the
 * daily panel cross-fades the panels and, if a reward waits, starts AutoReward to claim it. The
 * watch-video button plays a rewarded video and offers currency through a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Popups;

public class IS_TheBoxLocation : IS_GladeLocation
{
    [SerializeField]
    private Animation elevatorAnimation;
    
    [SerializeField]
    private Animation crateAnimation;

    [SerializeField]
    private GameObject dailyButton;

    [SerializeField]
    private UIButton dailyBackButton;

    [SerializeField]
    private UIButton dailyWatchVideoButton;

    [SerializeField]
    private UIPanel dailyPanel;
    
    [SerializeField]
	private SerializedString giftAvailable, giftUnavailable;
    
    [SerializeField]
    private UIPanel mainPanel;

    [SerializeField]
    private UIPanel goodyBagPanelPrefab;
	
	[SerializeField]
	private MessageHook[] messages;

    /// <summary>
    /// True while the message sequence runs; AutoReward waits for it to clear.
    /// </summary>
    private bool hasPopup;
    
    private DailyGiftManager _dgm;
    private DailyGiftManager dgm
    {
        get { return _dgm ?? (_dgm = Hierarchy.GetComponentWithTag<DailyGiftManager>("Dailies")); }
    }

    protected override void Awake ()
    {
        base.Awake();
        AdManager.Initialize(goodyBagPanelPrefab.gameObject);
        dailyBackButton.onClick += SwitchToMain;
        dailyWatchVideoButton.onClick += PlayVideoForCurrency;
    }
    
    protected override void Activate() {
        base.Activate();
        GlobalEvents.Invoke(new NUFEvent(NUFState.BOX));
        UpdateView();
        UpdateButtonVisual(true);
        MessageHookUtils.DisplaySequentially(messages, OnMessagesStarted, OnMessagesStopped);
    }
    
    protected override void Deactivate() {
        base.Deactivate();
        // Drops the indicator this screen registered in UpdateButtonVisual.
        DailyGiftIndicator.ReleaseIndicator(this);
    }

    private IEnumerator FadeIn(UIPanel panel, float duration) {
        panel.alpha = 0f;
        panel.gameObject.SetActive(true);
        yield return StartCoroutine(Fade(panel, 1.0f, duration));
    }
    
    private void OnMessagesStarted() {
        hasPopup = true;
    }
    
    private void OnMessagesStopped() {
        hasPopup = false;
    }

    private IEnumerator FadeOut(UIPanel panel, float duration) {
        panel.gameObject.SetActive(true);
        yield return StartCoroutine(Fade(panel, 0f, duration));
        panel.gameObject.SetActive(false);
    }

    private IEnumerator Fade(UIPanel panel, float targetAlpha, float duration = 0.5f) {
        // The start alpha is the opposite end: a target of 1 starts at 0, and a target of 0 starts
        // at 1.
        float src = Mathf.Abs(1f - targetAlpha);
        float tgt = targetAlpha;
        panel.alpha = src;
        panel.gameObject.SetActive(true);
        // Active buttons under this screen are disabled with this screen as token for the whole
        // fade; concurrent fades use the same token.
        UIButton[] buttons = GetComponentsInChildren<UIButton>();
        foreach(UIButton but in buttons){
            but.RequestDisable(this);
        }
        Timer t = new Timer(duration);
        while(t) {
            panel.alpha = Mathf.Lerp(src, tgt, t.progress);
            yield return null;
        }
        // Set after the loop so the panel lands exactly on the target.
        panel.alpha = tgt;
        
        foreach(UIButton but in buttons){
            but.ReleaseDisable(this);
        }
    }

    public void UpdateView() {
        dailyPanel.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(true);

        bool hasReward = Hierarchy.GetComponentWithTag<DailyGiftManager>("Dailies").hasReward;
        // there is a reward to show!
        if (hasReward) {
            // Plays the opening animation only when DailyGiftManager reports a reward.
            StartCoroutine(PlayOpenAnimation());
        }

        UpdateButtonVisual(true);
    }
    
    private void UpdateButtonVisual(bool showIndicator){
        if(showIndicator){
            StringItem indicatorText = dgm.hasReward ? giftAvailable : giftUnavailable;
            // SwitchToDaily is the indicator's callback; the text depends on whether a reward is
            // waiting.
            DailyGiftIndicator.RequestIndicator(this, indicatorText, SwitchToDaily);
        }
        else{
            DailyGiftIndicator.ReleaseIndicator(this);
        }
    }

    public void SwitchToDaily() {
        StartCoroutine(FadeIn(dailyPanel, 0.3f));
        StartCoroutine(FadeOut(mainPanel, 0.3f));
        // The indicator is released while the daily panel shows; SwitchToMain requests it again.
        UpdateButtonVisual(false);
        if (dgm.hasReward) {
            // Started by name so that SwitchToMain can cancel it with StopCoroutine("AutoReward").
            StartCoroutine("AutoReward");
        }
    }

    public void SwitchToMain() {
        StartCoroutine(FadeOut(dailyPanel, 0.3f));
        StartCoroutine(FadeIn(mainPanel, 0.3f));
        UpdateButtonVisual(true);
        StopCoroutine("AutoReward");
    }

    private IEnumerator AutoReward() {
        // Waits one second, then until no message is showing, before claiming the prize.
        yield return new WaitForSeconds(1f);
        while (hasPopup) {
            yield return null;
        }
        dailyPanel.GetComponentInChildren<DailyScreenVisualOld>().ClaimPrize();
    }

    public void PlayVideoForCurrency() {
        // With no video available, only a popup is shown and the method returns.
        if (!AdManager.V4VCAvailable) {
        	Action<ConfirmCancelPopup.Result> onSelect = result => {result.popup.Remove();};
			var request = new NoV4VCAvailablePopupRequest(onSelect);
			GlobalEvents.Invoke(request);
            return;
        }
        
        V4VCCallback callback = delegate(bool success, string currency, int amount) {
            if (success) {
                Goods.Product reward = new Goods.Product("v4vc");
                // A positive VIDEO_GAME_OVERRIDE replaces the amount; otherwise amount times
                // VIDEO_GEM_MULTIPLIER is rounded, e.g. 10 × 1.5 = 15.
                if ((int)MazeRunner.GameCore.VIDEO_GAME_OVERRIDE > 0)
                    reward.Benefit.Currency.Add(currency, MazeRunner.GameCore.VIDEO_GAME_OVERRIDE);
                else
                    reward.Benefit.Currency.Add(currency, Mathf.RoundToInt(amount * MazeRunner.GameCore.VIDEO_GEM_MULTIPLIER));
                WatchAdsRewardPopupRequest request = new WatchAdsRewardPopupRequest(reward, result => {
                    // The wallet is updated and saved only when the reward popup's callback runs.
                    WalletHelper.Wallet.Buy(reward);
                    SaveImplementation.Save();
                    result.popup.Remove();
                });
                GlobalEvents.Invoke(request);
            }
        };
        AdManager.PlayVideoForCurrency(callback);
    }
    
    private IEnumerator PlayOpenAnimation()
    {
        //  reset other animations
        elevatorAnimation["Elevator_CloseTransition"].weight = 0;
        crateAnimation["Close"].weight = 0;

        //  play current animation
        if (elevatorAnimation["Elevator_OpenTransition"].normalizedTime < 0f) {
            elevatorAnimation["Elevator_OpenTransition"].normalizedTime = 0f;
        }
        elevatorAnimation["Elevator_OpenTransition"].enabled = true;
        elevatorAnimation["Elevator_OpenTransition"].weight = 1.0f;
        elevatorAnimation["Elevator_OpenTransition"].speed = 1.0f;
        
        // The crate unpack starts only after the elevator clip reaches its end.
        while(elevatorAnimation["Elevator_OpenTransition"].normalizedTime < 1.0f) {
            yield return null;
        }

        if (crateAnimation["Unpack"].normalizedTime < 0f) {
            crateAnimation["Unpack"].normalizedTime = 0f;
        }
        crateAnimation["Unpack"].speed = 1.0f;
        crateAnimation["Unpack"].weight = 1.0f;
        crateAnimation["Unpack"].enabled = true;
    }
    
    private IEnumerator PlayCloseAnimation() {
        elevatorAnimation["Elevator_OpenTransition"].weight = 0;
        crateAnimation["Unpack"].weight = 0;
        
        // Time is clamped to 1, and speed -1 then plays "Close" backwards until it reaches 0,
        // before the elevator closing clip starts.
        if (crateAnimation["Close"].normalizedTime > 1.0f) {
            crateAnimation["Close"].normalizedTime = 1.0f;
        }
        crateAnimation["Close"].speed = -1.0f;
        crateAnimation["Close"].enabled = true;
        while(crateAnimation["Close"].normalizedTime > 0f) {
            yield return null;
        }
        
        if (elevatorAnimation["Elevator_CloseTransition"].normalizedTime > 1.0f) {
            elevatorAnimation["Elevator_CloseTransition"].normalizedTime = 1.0f;
        }
        elevatorAnimation["Elevator_CloseTransition"].speed = 1.0f;
        elevatorAnimation["Elevator_CloseTransition"].enabled = true;
        elevatorAnimation["Elevator_CloseTransition"].weight = 1.0f;
    }
}
