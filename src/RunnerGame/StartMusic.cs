/*
 * Starts the music, prepares an interstitial ad, then moves straight on to the next state.
 */
using UnityEngine;

namespace RunnerGame
{
	public class StartMusic : GUIInterfaceScreen
	{		
		[SerializeField] private PlayMusic music;
		protected override void Activate ()
		{
			base.Activate ();
			music.Play();
			
			AdManager.PrepareInterstitial();
			SendEvent ("Next");
		}
	}
}
