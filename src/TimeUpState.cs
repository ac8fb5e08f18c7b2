/*
 * Time-up screen. On activation it first plays a door cutscene under a faded game camera. Then it
 * activates, fades its panel in, dims and shows its messages one after another. Its buttons reload
 * the scene or send the player to the glade, starting at the upgrades or at the default location.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimeUpState : GUIInterfaceScreen
{
	[SerializeField] private UIButton tryAgainButton;
	[SerializeField] private UIButton upgradeButton;
	[SerializeField] private UIButton confirmButton;

	[SerializeField] private GenericCutscene cutscene;

    [SerializeField] private MessageHook[] messages;
	
	// -------------------------------------------------------------------------

	private UIPanel _uiPanel;
	private UIPanel uiPanel {
		get {
			return _uiPanel ?? (_uiPanel = transform.GetComponentInParents<UIPanel>());
		}
	}

	protected void OnEnable()
	{
		// Handlers follow enable and disable, so the buttons only respond while this object is
		// active.
		tryAgainButton.onClick	+= TryAgain;
		upgradeButton.onClick 	+= OnUpgradeButton;
		confirmButton.onClick	+= OnConfirmButton;
	}

	protected void OnDisable()
	{
		tryAgainButton.onClick	-= TryAgain;
		upgradeButton.onClick	-= OnUpgradeButton;
		confirmButton.onClick	-= OnConfirmButton;
	}

	protected override void Activate ()
	{
		StartCoroutine(DoFlow());
	}

	IEnumerator DoFlow()
	{
		yield return StartCoroutine(PlayDoorAnimation());
		// The screen becomes active only after the door cutscene has finished.
		base.Activate();
		StartCoroutine("DoFadeIn");
		DimmingApi.RequestDim(this, uiPanel, false);
		MessageHookUtils.DisplaySequentially(this.messages);
	}

	private void TryAgain()
	{
		// Reloads the current scene, so the level restarts from scratch.
		Application.LoadLevel(Application.loadedLevel);
	}

	protected override void Deactivate ()
	{
		base.Deactivate ();
		DimmingApi.ReleaseDim(this);
	}
	
	private void OnUpgradeButton()
	{
		IS_GladeOverview.StartLocation = IS_GladeOverview.GladeStartLocation.RunnerUpgrades;
		SendEvent("Upgrade");
	}

	private void OnConfirmButton()
	{
		IS_GladeOverview.StartLocation = IS_GladeOverview.GladeStartLocation.None;
		SendEvent("Next");
	}

	IEnumerator PlayDoorAnimation()
	{
		CameraFader.Fade(CameraFader.Type.Game,1f,0);
		yield return null;
		cutscene.Play(stashCamera:true);
		// Polls every frame until the cutscene stops, then restores the game camera fade.
		while(cutscene.IsPlaying)
			yield return null;
		CameraFader.Fade(CameraFader.Type.Game,0f,0);
	}

	IEnumerator DoFadeIn()
	{
		Timer t = new Timer(0.5f, true);
		UIPanel pnlContainer = GetComponentInChildren<UIPanel>();

		// Alpha rises from 0 to 1 over 0.5 seconds.
		pnlContainer.alpha = 0;
		while (t)
		{
			yield return null;
			pnlContainer.alpha = t.progress;
		}
	}
}
