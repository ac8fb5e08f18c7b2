// Stand-in for the sign-in SDK: answers "not signed in", refuses a login and answers every API call with an error.
using UnityEngine;

public enum HttpMethod {
	GET
}

public class FBResult {
	private readonly string text;
	private readonly string error;

	/// Wraps a finished download: its text and its error.
	public FBResult(WWW www) {
		text = www.text;
		error = www.error;
	}

	internal FBResult(string text, string error) {
		this.text = text;
		this.error = error;
	}

	public string Text {
		get {
			return text;
		}
	}

	public string Error {
		get {
			return error;
		}
	}
}

public static class FB {
	public delegate void InitDelegate();
	public delegate void Callback(FBResult result);

	public static bool IsLoggedIn {
		get {
			return false;
		}
	}

	public static string UserId {
		get {
			return string.Empty;
		}
	}

	public static string AccessToken {
		get {
			return string.Empty;
		}
	}

	public static void Init(InitDelegate onInitComplete) {
		if (onInitComplete != null) {
			onInitComplete();
		}
	}

	public static void Login(string scope, Callback callback) {
		Debug.Log("[FB] Login refused: sign-in is not available.");
		if (callback != null) {
			callback(new FBResult(string.Empty, "Login refused: sign-in is not available."));
		}
	}

	public static void Logout() {
	}

	public static void API(string query, HttpMethod method, Callback callback) {
		if (callback != null) {
			callback(new FBResult(string.Empty, "Sign-in is not available: " + method + " " + query + " was not sent."));
		}
	}
}
