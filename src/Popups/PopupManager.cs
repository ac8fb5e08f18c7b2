/*
 * Turns requests and objective events published through GlobalEvents into on-screen popups. While
 * enabled it holds one handler per event type. Each handler picks a serialized prefab and calls
 * CreatePopup, which instantiates the prefab under the UI camera's object at zero alpha, sends the
 * event to the panel's OnShowPopup receivers and starts a fade-in. Confirm/cancel handlers then
 * hand the request's callback to the popup, and handlers for richer popups look up the popup
 * component and pass it the request's data. Shopping popups are limited to one open per product
 * type by a flag dictionary that each popup clears when it is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Popups
{
	public class PopupManager : MonoBehaviour
	{
		/// <summary>
		/// Used for BuyCurrencyPopupRequest, whose handler stores this manager in the request
		/// before creating the popup.
		/// </summary>
		[SerializeField]
		private UIPanel buyCurrencyPopupPrefab;

		/// <summary>
		/// Used only for ObjectivePopupRequest. Objective started and completed events use the
		/// separate objectivePopup field.
		/// </summary>
		[SerializeField]
		private UIPanel objectivePopupPrefab;

		[SerializeField]
		private UIPanel settingsScreenPopup;

		[SerializeField]
		private UIPanel progressResetPopup;

		[SerializeField]
		private UIPanel quitRunningPopup;

		[SerializeField]
		private UIPanel claimDailyRewardPopup;

		[SerializeField]
		private UIPanel tutorialPopup;

		[SerializeField]
		private UIPanel shoppingPopup;

		[SerializeField]
		private UIPanel dailyGiftMissedPopup;

		[SerializeField]
		private UIPanel noV4VCAvailablePopup;

		[SerializeField]
		private UIPanel watchAdsRewardPopup;

		[SerializeField]
		private UIPanel restorePurchasesResultPopup;

		[SerializeField]
		private UIPanel unlockNextAreaPopup;

		[SerializeField]
		private UIPanel homeEntertainmentPopup;

		[SerializeField]
		private UIPanel errorPopup;

		/// <summary>
		/// Shared by ReadyForObjectivePopupEvent and ObjectiveCompletedEvent, which differ only in
		/// the event object delivered to OnShowPopup.
		/// </summary>
		[SerializeField]
		private UIPanel objectivePopup;

		[SerializeField]
		private Goods.Catalogues catalogues;

		/// <summary>
		/// Fade-in length in seconds for FadePopupIn. The constructor's 0.5 is a default that a
		/// serialized value replaces.
		/// </summary>
		[SerializeField]
		private float fadeTime;

		private GameObject _uiRoot;

		/// <summary>
		/// Open flag per shopping product type. Only UPGRADES and GOODIES are seeded, so a request
		/// for any other type throws KeyNotFoundException at the lookup.
		/// </summary>
		private Dictionary<ShoppingPopup.ProductType, bool> hasShoppingPopupOfType;

		/// <summary>
		/// Seeds defaults before Unity deserializes the component. Both shopping flags start false,
		/// meaning no shopping popup is open.
		/// </summary>
		public PopupManager()
		{
			this.fadeTime = 0.5f;
			Dictionary<ShoppingPopup.ProductType, bool> dictionary = new Dictionary<ShoppingPopup.ProductType, bool>();
			dictionary.Add(ShoppingPopup.ProductType.UPGRADES, false);
			dictionary.Add(ShoppingPopup.ProductType.GOODIES, false);
			this.hasShoppingPopupOfType = dictionary;
		}

		/// <summary>
		/// Searches for a UICamera only when the cache is empty or its object was destroyed, since
		/// Unity's bool test treats destroyed objects as false. With no UICamera in the scene, the
		/// gameObject access throws.
		/// </summary>
		private GameObject uiRoot
		{
			get
			{
				if (!this._uiRoot)
				{
					this._uiRoot = UnityEngine.Object.FindObjectOfType<UICamera>().gameObject;
				}
				return this._uiRoot;
			}
		}

		public Goods.Catalogues Catalogues
		{
			get
			{
				return this.catalogues;
			}
		}

		/// <summary>
		/// Subscribes one handler per event type. OnDisable removes the same list, so a disabled
		/// manager opens no popups.
		/// </summary>
		protected void OnEnable()
		{
			GlobalEvents.Subscribe<BuyCurrencyPopupRequest>(new System.Action<BuyCurrencyPopupRequest>(this.OnBuyCurrencyPopupRequest), false);
			GlobalEvents.Subscribe<ObjectivePopupRequest>(new System.Action<ObjectivePopupRequest>(this.OnObjectivePopupRequest), false);
			GlobalEvents.Subscribe<SettingsMenuRequest>(new System.Action<SettingsMenuRequest>(this.OnSettingsPopupRequest), false);
			GlobalEvents.Subscribe<ResetProgressPopupRequest>(new System.Action<ResetProgressPopupRequest>(this.OnResetProgressPopupRequest), false);
			GlobalEvents.Subscribe<QuitRunningPopupRequest>(new System.Action<QuitRunningPopupRequest>(this.OnQuitRunningPopupRequest), false);
			GlobalEvents.Subscribe<ClaimDailyRewardPopupRequest>(new System.Action<ClaimDailyRewardPopupRequest>(this.OnClaimDailyRewardPopupRequest), false);
			GlobalEvents.Subscribe<TutorialPopupRequest>(new System.Action<TutorialPopupRequest>(this.OnTutorialPopupRequest), false);
			GlobalEvents.Subscribe<ShoppingPopupRequest>(new System.Action<ShoppingPopupRequest>(this.OnShoppingPopupRequest), false);
			GlobalEvents.Subscribe<DailyGiftMissedPopupRequest>(new System.Action<DailyGiftMissedPopupRequest>(this.OnDailyGiftMissedPopupRequest), false);
			GlobalEvents.Subscribe<NoV4VCAvailablePopupRequest>(new System.Action<NoV4VCAvailablePopupRequest>(this.OnNoV4VCAvailablePopupRequest), false);
			GlobalEvents.Subscribe<WatchAdsRewardPopupRequest>(new System.Action<WatchAdsRewardPopupRequest>(this.OnWatchAdsRewardPopupRequest), false);
			GlobalEvents.Subscribe<RestorePurchasesResultPopupRequest>(new System.Action<RestorePurchasesResultPopupRequest>(this.OnRestorePurchasesResultPopupRequest), false);
			GlobalEvents.Subscribe<UnlockNextAreaPopupRequest>(new System.Action<UnlockNextAreaPopupRequest>(this.OnUnlockNextArea), false);
			GlobalEvents.Subscribe<HomeEntertainmentPopupRequest>(new System.Action<HomeEntertainmentPopupRequest>(this.OnHomeEntertainment), false);
			GlobalEvents.Subscribe<ErrorPopupRequest>(new System.Action<ErrorPopupRequest>(this.OnErrorPopup), false);
			GlobalEvents.Subscribe<ReadyForObjectivePopupEvent>(new System.Action<ReadyForObjectivePopupEvent>(this.OnObjectiveStarted), false);
			GlobalEvents.Subscribe<ObjectiveCompletedEvent>(new System.Action<ObjectiveCompletedEvent>(this.OnObjectiveCompleted), false);
		}

		/// <summary>
		/// Each entry mirrors one in OnEnable. A handler added there but left out here stays
		/// subscribed after the manager is disabled.
		/// </summary>
		protected void OnDisable()
		{
			GlobalEvents.Unsubscribe<BuyCurrencyPopupRequest>(new System.Action<BuyCurrencyPopupRequest>(this.OnBuyCurrencyPopupRequest));
			GlobalEvents.Unsubscribe<ObjectivePopupRequest>(new System.Action<ObjectivePopupRequest>(this.OnObjectivePopupRequest));
			GlobalEvents.Unsubscribe<SettingsMenuRequest>(new System.Action<SettingsMenuRequest>(this.OnSettingsPopupRequest));
			GlobalEvents.Unsubscribe<ResetProgressPopupRequest>(new System.Action<ResetProgressPopupRequest>(this.OnResetProgressPopupRequest));
			GlobalEvents.Unsubscribe<QuitRunningPopupRequest>(new System.Action<QuitRunningPopupRequest>(this.OnQuitRunningPopupRequest));
			GlobalEvents.Unsubscribe<ClaimDailyRewardPopupRequest>(new System.Action<ClaimDailyRewardPopupRequest>(this.OnClaimDailyRewardPopupRequest));
			GlobalEvents.Unsubscribe<TutorialPopupRequest>(new System.Action<TutorialPopupRequest>(this.OnTutorialPopupRequest));
			GlobalEvents.Unsubscribe<ShoppingPopupRequest>(new System.Action<ShoppingPopupRequest>(this.OnShoppingPopupRequest));
			GlobalEvents.Unsubscribe<DailyGiftMissedPopupRequest>(new System.Action<DailyGiftMissedPopupRequest>(this.OnDailyGiftMissedPopupRequest));
			GlobalEvents.Unsubscribe<NoV4VCAvailablePopupRequest>(new System.Action<NoV4VCAvailablePopupRequest>(this.OnNoV4VCAvailablePopupRequest));
			GlobalEvents.Unsubscribe<WatchAdsRewardPopupRequest>(new System.Action<WatchAdsRewardPopupRequest>(this.OnWatchAdsRewardPopupRequest));
			GlobalEvents.Unsubscribe<RestorePurchasesResultPopupRequest>(new System.Action<RestorePurchasesResultPopupRequest>(this.OnRestorePurchasesResultPopupRequest));
			GlobalEvents.Unsubscribe<UnlockNextAreaPopupRequest>(new System.Action<UnlockNextAreaPopupRequest>(this.OnUnlockNextArea));
			GlobalEvents.Unsubscribe<HomeEntertainmentPopupRequest>(new System.Action<HomeEntertainmentPopupRequest>(this.OnHomeEntertainment));
			GlobalEvents.Unsubscribe<ErrorPopupRequest>(new System.Action<ErrorPopupRequest>(this.OnErrorPopup));
			GlobalEvents.Unsubscribe<ReadyForObjectivePopupEvent>(new System.Action<ReadyForObjectivePopupEvent>(this.OnObjectiveStarted));
			GlobalEvents.Unsubscribe<ObjectiveCompletedEvent>(new System.Action<ObjectiveCompletedEvent>(this.OnObjectiveCompleted));
		}

		/// <summary>
		/// The event object itself becomes the OnShowPopup argument, and no callback is attached
		/// for objective popups.
		/// </summary>
		private void OnObjectiveStarted(ReadyForObjectivePopupEvent evt)
		{
			this.CreatePopup(this.objectivePopup, evt);
		}

		private void OnObjectiveCompleted(ObjectiveCompletedEvent evt)
		{
			this.CreatePopup(this.objectivePopup, evt);
		}

		private void OnHomeEntertainment(HomeEntertainmentPopupRequest evt)
		{
			this.CreateConfirmCancelPopup(this.homeEntertainmentPopup, evt);
		}

		private void OnObjectivePopupRequest(ObjectivePopupRequest evt)
		{
			this.CreatePopup(this.objectivePopupPrefab, evt);
		}

		/// <summary>
		/// Manager is set before CreatePopup because CreatePopup delivers the request to
		/// OnShowPopup right away, so receivers see it filled in.
		/// </summary>
		private void OnBuyCurrencyPopupRequest(BuyCurrencyPopupRequest evt)
		{
			evt.Manager = this;
			this.CreatePopup(this.buyCurrencyPopupPrefab, evt);
		}

		private void OnUnlockNextArea(UnlockNextAreaPopupRequest evt)
		{
			// The callback and area are set only after CreatePopup has already sent OnShowPopup,
			// so that message cannot depend on them. GetComponentInChildren also searches the
			// panel's own object.
			UIPanel panel = this.CreatePopup(this.unlockNextAreaPopup, evt);
			UnlockNextAreaPopup popup = panel.GetComponentInChildren<UnlockNextAreaPopup>();
			popup.AddCallback(evt.callback);
			popup.UnlockArea = evt.Area;
		}

		private void OnSettingsPopupRequest(SettingsMenuRequest evt)
		{
			this.CreatePopup(this.settingsScreenPopup, evt);
		}

		private void OnResetProgressPopupRequest(ResetProgressPopupRequest evt)
		{
			this.CreateConfirmCancelPopup(this.progressResetPopup, evt);
		}

		private void OnQuitRunningPopupRequest(QuitRunningPopupRequest evt)
		{
			this.CreateConfirmCancelPopup(this.quitRunningPopup, evt);
		}

		private void OnDailyGiftMissedPopupRequest(DailyGiftMissedPopupRequest evt)
		{
			this.CreateConfirmCancelPopup(this.dailyGiftMissedPopup, evt);
		}

		private void OnNoV4VCAvailablePopupRequest(NoV4VCAvailablePopupRequest evt)
		{
			this.CreateConfirmCancelPopup(this.noV4VCAvailablePopup, evt);
		}

		private void OnClaimDailyRewardPopupRequest(ClaimDailyRewardPopupRequest evt)
		{
			this.CreateConfirmCancelPopup(this.claimDailyRewardPopup, evt);
		}

		/// <summary>
		/// The whole request, NarratedMessage and callback together, goes to Initialize, and no
		/// callback is attached here.
		/// </summary>
		private void OnTutorialPopupRequest(TutorialPopupRequest evt)
		{
			UIPanel panel = this.CreatePopup(this.tutorialPopup, evt);
			TutorialPopup popup = panel.GetComponentInChildren<TutorialPopup>();
			popup.Initialize(evt);
		}

		/// <summary>
		/// The callback is attached before Initialize receives the reward product.
		/// </summary>
		private void OnWatchAdsRewardPopupRequest(WatchAdsRewardPopupRequest evt)
		{
			UIPanel panel = this.CreatePopup(this.watchAdsRewardPopup, evt);
			WatchAdsRewardPopup popup = panel.GetComponentInChildren<WatchAdsRewardPopup>();
			popup.AddCallback(evt.callback);
			popup.Initialize(evt.Reward);
		}

		private void OnRestorePurchasesResultPopupRequest(RestorePurchasesResultPopupRequest evt)
		{
			// Initialize runs before the callback is added to onClose. Adding a null callback, the
			// constructor default, leaves onClose unchanged.
			UIPanel panel = this.CreatePopup(this.restorePurchasesResultPopup, evt);
			RestorePurchasesResultPopup popup = panel.GetComponentInChildren<RestorePurchasesResultPopup>();
			popup.Initialize(evt.Success);
			popup.onClose += evt.callback;
		}

		private void OnErrorPopup(ErrorPopupRequest evt)
		{
			// Same order as the restore popup: message and a possibly null title go to Initialize,
			// then the optional callback joins onClose.
			UIPanel panel = this.CreatePopup(this.errorPopup, evt);
			ErrorPopup popup = panel.GetComponentInChildren<ErrorPopup>();
			popup.Initialize(evt.message, evt.title);
			popup.onClose += evt.callback;
		}

		/// <summary>
		/// Drops a request while a popup of the same product type is open. For example, two GOODIES
		/// requests before the first popup closes create one popup; the second is ignored and its
		/// callback never runs.
		/// </summary>
		private void OnShoppingPopupRequest(ShoppingPopupRequest evt)
		{
			if (!this.hasShoppingPopupOfType[evt.productType])
			{
				// The flag is set before the popup is created and is cleared by the removal
				// handler added below, so the next request is accepted once that handler runs.
				this.hasShoppingPopupOfType[evt.productType] = true;
				UIPanel panel = this.CreatePopup(this.shoppingPopup, evt);
				ShoppingPopup popup = panel.GetComponentInChildren<ShoppingPopup>();
				// Combine appends the flag reset to any handlers already on onPopupRemoved instead
				// of replacing them.
				popup.onPopupRemoved = (System.Action)Delegate.Combine(popup.onPopupRemoved, new System.Action(delegate
				{
					this.hasShoppingPopupOfType[evt.productType] = false;
				}));
				popup.Initialize(evt.productType);
				// The requester receives the popup after Initialize. A null callback here throws
				// NullReferenceException.
				evt.callback(popup);
			}
		}

		/// <summary>
		/// Shared path for confirm/cancel requests without extra data: create the panel, then give
		/// its ConfirmCancelPopup the request's Result callback.
		/// </summary>
		private void CreateConfirmCancelPopup(UIPanel prefab, ConfirmCancelPopupRequest evt)
		{
			UIPanel panel = this.CreatePopup(prefab, evt);
			ConfirmCancelPopup popup = panel.GetComponentInChildren<ConfirmCancelPopup>();
			popup.AddCallback(evt.callback);
		}

		/// <summary>
		/// Instantiates the prefab, parents it under uiRoot, and moves it to the world origin with
		/// unit local scale. It then sends evt to OnShowPopup on every script of the panel's own
		/// object, and DontRequireReceiver lets prefabs without that method pass quietly. Alpha 0
		/// keeps the panel hidden until FadePopupIn raises it. The panel is returned before the
		/// fade ends, so callers can configure it at once.
		/// </summary>
		private UIPanel CreatePopup(UIPanel prefab, object evt)
		{
			UIPanel panel = UnityEngine.Object.Instantiate(prefab) as UIPanel;
			panel.alpha = 0f;
			panel.transform.parent = this.uiRoot.transform;
			panel.transform.position = Vector3.zero;
			panel.transform.localScale = Vector3.one;
			panel.SendMessage("OnShowPopup", evt, SendMessageOptions.DontRequireReceiver);
			base.StartCoroutine(this.FadePopupIn(panel));
			return panel;
		}

		/// <summary>
		/// Yields before each update, so alpha follows the timer's progress from the next frame on.
		/// The final assignment pins alpha at 1 whatever the last progress read was.
		/// </summary>
		private IEnumerator FadePopupIn(UIPanel popup)
		{
			Timer t = new Timer(this.fadeTime, true);
			while (t)
			{
				yield return null;
				popup.alpha = t.progress;
			}
			popup.alpha = 1f;
			yield break;
		}
	}
}
