// Stand-in for the rate-this-app plugin: shows no prompt and answers "later" at once.
using System;
using UnityEngine;

public static class RateThisAppResponse {
	public enum RatingResponse {
		Later
	}
}

public static class RateThisAppPlugin {
	public static void RequestRateThisApp(string title, string message, string neverText, string rateText, string laterText, string appStoreId, Action<RateThisAppResponse.RatingResponse> callback) {
		Debug.Log("[RateThisApp] \"" + title + "\": no prompt shown, answered " + RateThisAppResponse.RatingResponse.Later + ".");
		if (callback != null) {
			callback(RateThisAppResponse.RatingResponse.Later);
		}
	}
}
