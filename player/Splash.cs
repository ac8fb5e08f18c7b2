using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void Splash()
		{
			new GameObject("Fader").AddComponent<NGUIFader>();
			new GameObject("Analytics").AddComponent<GameAnalyticsEventSender>();
			new GameObject("SplashScreen").AddComponent<SplashScreen>();
		}
	}
}
