using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's string tables, one a sheet, read from Resources/Localization/&lt;sheet&gt; when first
/// asked for. A key that a table does not hold shows as the key itself.
/// </summary>
public static class Localization {

	private static readonly Dictionary<string, Hashtable> sheets = new Dictionary<string, Hashtable>();

	/// <summary>
	/// True once a table has been read.
	/// </summary>
	public static bool loadingFinished { get; private set; }

	private static Hashtable Sheet(string sheet) {
		Hashtable table;
		if (!sheets.TryGetValue(sheet, out table)) {
			TextAsset asset = Resources.Load<TextAsset>("Localization/" + sheet);
			table = (asset == null ? null : JSON.JsonDecode(asset.text) as Hashtable) ?? new Hashtable();
			sheets[sheet] = table;
			loadingFinished = true;
		}
		return table;
	}

	public static bool HasTranslation(string sheet, string key) {
		return key != null && Sheet(sheet).ContainsKey(key);
	}

	private static string Translate(string sheet, string key) {
		return HasTranslation(sheet, key) ? (string)Sheet(sheet)[key] : key;
	}

	/// <summary>
	/// Text looked up in a string table.
	/// </summary>
	public class LocalizedStringItem : StringItem {

		private readonly string sheet;
		private readonly string key;

		public LocalizedStringItem(string sheet, string key, Effect effect = Effect.NoEffect) : base(effect) {
			this.sheet = sheet;
			this.key = key;
		}

		protected override string Text { get { return Translate(sheet, key); } }
	}

	/// <summary>
	/// A switch kept in a string table as "true" or "false", with a default for a missing key.
	/// </summary>
	public class Bool {

		private readonly string sheet;
		private readonly string key;
		private readonly bool defaultValue;

		public Bool(string sheet, string key, bool defaultValue) {
			this.sheet = sheet;
			this.key = key;
			this.defaultValue = defaultValue;
		}

		public static implicit operator bool(Bool b) {
			bool value;
			return HasTranslation(b.sheet, b.key) && bool.TryParse(Translate(b.sheet, b.key), out value) ? value : b.defaultValue;
		}
	}
}
