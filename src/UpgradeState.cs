using UnityEngine;
using System.Collections;

/// <summary>
/// Upgrade shop between runs, skipped in the tutorial.
/// </summary>
public class UpgradeState : GUIInterfaceScreen
{
	protected override void Activate ()
	{
		// If we are in a tutorial, just forward this state
		if(LevelSelection.IsTutorial)
		{
			SendEvent("Next");
			return;
		}
		
		StartCoroutine("RequestPopup");
		
		base.Activate ();
	}

	void OnDestroy()
	{
		// If the Game is ended unexpectedly we still need to remove 
		// our time modifier
		TimeManager.RemoveTimeModifier(this);
	}
	
	IEnumerator RequestPopup()
	{
		NGUIFader.FadeAlpha(1.0f,0.0f,true);
		// Time is frozen while the shop is open and released in DoProceed.
		TimeManager.AddTimeModifier(this,0.0f);

		GlobalEvents.Invoke(
			new NUFEvent(NUFState.UPGRADE_SCREEN)
			);
		
		// Forward to next if no popup is opened
		bool gotPopup = false;
		Popups.ShoppingPopupRequest popreq = new Popups.ShoppingPopupRequest(ShoppingPopup.ProductType.UPGRADES,(ShoppingPopup popup) =>
		{
			gotPopup = true;
			NGUIFader.FadeAlpha(0.0f,0.35f,true);
			popup.onPopupCloseButtonPressed += OnPopupClosing;
			popup.onPopupRemoved += Proceed;
		});

		GlobalEvents.Invoke(
			popreq
			);

		// The callback runs synchronously if a popup opens; otherwise the state moves on after a
		// short delay.
		if(!gotPopup)
		{
			Timer t = new Timer(0.1f,true);
			while(t) yield return null;
			Proceed();
		}
	}

	void OnPopupClosing()
	{
		NGUIFader.FadeAlpha(1.0f,0.5f,true);
	}
	
	/// <summary>
	/// Guards against both the removal callback and the fallback proceeding twice.
	/// </summary>
	bool proceeding = false;
	void Proceed()
	{
		if(proceeding) return;
		proceeding = true;
		StartCoroutine(DoProceed());
	}
	IEnumerator DoProceed()
	{
		NGUIFader.FadeAlpha(1.0f, 0.0f, true);
		Timer t = new Timer(0.05f,true);
		while(t) yield return null;
		// Unregister our time modifier again
		TimeManager.RemoveTimeModifier(this);
		SendEvent("Next");
	}
}
