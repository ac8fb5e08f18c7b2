// Stand-in for the sign-in SDK: answers "not signed in", refuses a login and answers every API call with an error,
// unless a test's own call gives it an account to sign in to.
using System.Collections;
using System.Linq;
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

	/// An account on the social network: its id, first name and its friends' ids.
	public class Account {
		public string id;
		public string firstName;
		public string[] friendIds = new string[0];
	}

	/// The account a login signs in to: none, so a login is refused, unless a test's own call sets one.
	public static Account account;
	private static bool loggedIn;

	public static bool IsLoggedIn {
		get {
			return loggedIn;
		}
	}

	public static string UserId {
		get {
			return loggedIn ? account.id : string.Empty;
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
		if (account != null) {
			loggedIn = true;
			callback(new FBResult(JSON.JsonEncode(new Hashtable { { "user_id", account.id } }), null));
			return;
		}
		Debug.Log("[FB] Login refused: sign-in is not available.");
		if (callback != null) {
			callback(new FBResult(string.Empty, "Login refused: sign-in is not available."));
		}
	}

	public static void Logout() {
		loggedIn = false;
	}

	/// Signed in: "me/friends" answers the account's friends, "/?ids=...&fields=..." the account's name and a
	/// blank picture where its id is asked for.
	public static void API(string query, HttpMethod method, Callback callback) {
		if (loggedIn) {
			var answer = new Hashtable();
			if (query.StartsWith("me/friends")) {
				answer["data"] = account.friendIds.Select(id => new Hashtable { { "id", id } }).ToArray();
			} else if (query.Split('=', '&')[1].Split(',').Contains(account.id)) {
				var picture = new Hashtable { { "data", new Hashtable { { "is_silhouette", true }, { "url", string.Empty } } } };
				answer[account.id] = new Hashtable { { "first_name", account.firstName }, { "picture", picture } };
			}
			callback(new FBResult(JSON.JsonEncode(answer), null));
		} else if (callback != null) {
			callback(new FBResult(string.Empty, "Sign-in is not available: " + method + " " + query + " was not sent."));
		}
	}
}
