using System;
using UnityEngine;

public enum VideoType {
	BackToGlade,
}

public delegate void V4VCCallback(bool success, string currency, int amount);

/// <summary>
/// The game's ads: banners, interstitials and reward videos. No ad network is reachable here, so no
/// ad is ever available and a request to play one answers at once that none was shown.
/// </summary>
public static class AdManager {

	public static bool InterstitialAvailable { get { return false; } }

	public static bool RewardAvailable { get { return false; } }

	public static bool V4VCAvailable { get { return false; } }

	public static void Initialize(GameObject rewardPanelPrefab) {
	}

	public static void ShowBanner() {
	}

	public static void HideBanner() {
	}

	public static void PrepareInterstitial() {
	}

	public static void PlayInterstitial(VideoType type, Action<bool> onDone) {
		onDone(false);
	}

	public static void PlayReward(Action<bool, string, int> onDone) {
		onDone(false, null, 0);
	}

	public static void PlayVideoForCurrency(V4VCCallback onDone) {
		onDone(false, null, 0);
	}
}
