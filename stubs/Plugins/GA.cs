// Stand-in for the analytics SDK: keeps every event it is sent in a list and logs it; nothing is sent anywhere.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum GA_ButtonType {
	Result,
	Monetization
}

public static class GA {
	public class Event {
		/// "Design" or "Business".
		public string Kind;
		public string Id;
		/// Null for a design event sent without a value.
		public double? Value;
		/// The other arguments as text, e.g. "currency=coin".
		public string Arguments;

		public override string ToString() {
			string line = "[GA] " + Kind + " " + Id;
			if (Value.HasValue) {
				line += " " + Value.Value.ToString(CultureInfo.InvariantCulture);
			}
			if (!string.IsNullOrEmpty(Arguments)) {
				line += " (" + Arguments + ")";
			}
			return line;
		}
	}

	/// Every event sent, oldest first.
	public static readonly List<Event> Sent = new List<Event>();

	static void Record(string kind, string id, double? value, string arguments) {
		var evt = new Event { Kind = kind, Id = id, Value = value, Arguments = arguments };
		Sent.Add(evt);
		Debug.Log(evt.ToString());
	}

	public static class API {
		public static class Design {
			public static void NewEvent(string eventName) {
				Record("Design", eventName, null, string.Empty);
			}

			public static void NewEvent(string eventName, float eventValue) {
				Record("Design", eventName, eventValue, string.Empty);
			}
		}

		public static class Business {
			public static void NewEvent(string eventName, string currency, int amount) {
				Record("Business", eventName, amount, "currency=" + currency);
			}
		}
	}
}
