/*
 * Victory screen. It shows a random title from its list and dims the background while active.
 * Confirm plays an interstitial ad and moves on in the ad callback, whatever its result.
 */
using static Localization;
using UnityEngine;


public class WinState : GUIInterfaceScreen
{
	[SerializeField] private UIButton confirmButton;
	[SerializeField] private UILabel lblTitle;
	
	[SerializeField] private string[] randomizedVictoryTitles;

    private UIPanel panel;
    private UIPanel Panel
    {
        get
        {
            return panel ?? (panel = GetComponent<UIPanel>());
        }
    }

	protected override void Awake()
	{
		base.Awake();
		// Added once in Awake and never removed, so the handler stays across activations.
		confirmButton.onClick += () => AdManager.PlayInterstitial(VideoType.BackToGlade, (bool s) => SendEvent("Next"));
	}
	
	protected override void Activate ()
	{
		base.Activate();
		lblTitle.text = new UnlocalizedStringItem(randomizedVictoryTitles[Random.Range(0,randomizedVictoryTitles.Length)],StringItem.Effect.NoEffect);
		DimmingApi.RequestDim(this, Panel, false);
	}
	
	protected override void Deactivate ()
	{
		base.Deactivate();
		DimmingApi.ReleaseDim(this);
	}
}
