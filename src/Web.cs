using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's calls to its server, and the signature that marks data as the game's own.
/// </summary>
public static class Web {

	public enum RequestMethod {
		GET,
		POST
	}

	/// <summary>
	/// The HTTP status of a call's answer; NO_CONNECTION when no answer came.
	/// </summary>
	public enum ResponseCode {
		NO_CONNECTION = 0,
		OK = 200,
		SUCCESS = OK
	}

	/// <summary>
	/// The game server's address, from the GAME_API_URL setting (this machine when it is not set),
	/// ending in "/" whether or not the setting does, so that a service's path joins it.
	/// </summary>
	public static string ApiBaseUrl {
		get { return (Environment.GetEnvironmentVariable("GAME_API_URL") ?? "http://127.0.0.1:8080").TrimEnd('/') + "/"; }
	}

	/// <summary>
	/// Sends the body (a JSON text, or the query of a GET) and hands the decoded answer on.
	/// </summary>
	public static void Invoke<T>(string service, string body, Action<ResponseCode, T> callback, RequestMethod method) {
		Coroutines.Run(Call(Request(service, body, "application/json", method), callback));
	}

	/// <summary>
	/// Sends the parameters as a form and hands the decoded answer on.
	/// </summary>
	public static void Invoke<T>(string service, Dictionary<string, string> parameters, Action<ResponseCode, T> callback, RequestMethod method) {
		string form = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")).ToArray());
		Coroutines.Run(Call(Request(service, form, "application/x-www-form-urlencoded", method), callback));
	}

	public static void Invoke(string service, string body, Action<ResponseCode> callback, RequestMethod method) {
		Invoke<object>(service, body, (code, data) => {
			if (callback != null) {
				callback(code);
			}
		}, method);
	}

	private static WWW Request(string service, string body, string contentType, RequestMethod method) {
		string url = ApiBaseUrl + service;
		if (method == RequestMethod.GET) {
			return new WWW(string.IsNullOrEmpty(body) ? url : url + "?" + body);
		}
		var headers = new Dictionary<string, string>();
		headers["Content-Type"] = contentType;
		return new WWW(url, Encoding.UTF8.GetBytes(body ?? ""), headers);
	}

	/// <summary>
	/// An answer's JSON decodes into T only when the call succeeded; otherwise T is its default.
	/// </summary>
	private static IEnumerator Call<T>(WWW request, Action<ResponseCode, T> callback) {
		yield return request;

		ResponseCode code = ResponseCode.OK;
		int status;
		if (!string.IsNullOrEmpty(request.error)) {
			code = int.TryParse(request.error.Split(' ')[0], out status) ? (ResponseCode)status : ResponseCode.NO_CONNECTION;
		}
		T data = code == ResponseCode.OK ? JSON.ToObject<T>(request.text) : default(T);
		if (callback != null) {
			callback(code, data);
		}
	}

	/// <summary>
	/// A digest of the text: a SHA-1 hash in lower-case hex.
	/// </summary>
	public static string CalcSignature(string text) {
		using (var sha = SHA1.Create()) {
			var sb = new StringBuilder();
			foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""))) {
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
