/*
 * Sets up the splash scene: a fader, an analytics object that sends game events and tracks
 * currency totals, then the splash screen itself.
 */
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void Splash()
		{
			new GameObject("Fader").AddComponent<NGUIFader>();
			var analytics = new GameObject("Analytics");
			analytics.AddComponent<GameAnalyticsEventSender>();
			analytics.AddComponent<VirtualCurrencyTotalsTracker>();
			new GameObject("SplashScreen").AddComponent<SplashScreen>();
		}
	}
}
