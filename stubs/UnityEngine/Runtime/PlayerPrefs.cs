// Stand-in for the game engine's PlayerPrefs: keys and values kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// The file the preferences are kept in; the PLAYER_PREFS setting names it.
		public static string path = Environment.GetEnvironmentVariable("PLAYER_PREFS")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "runner-game", "PlayerPrefs.json");

		/// <summary>
		/// Changes stay in this dictionary until Save is called, and this class never writes them
		/// by itself; Unity also writes its preferences to disk when the application quits.
		/// </summary>
		static Dictionary<string, JsonElement> values = Read();

		static Dictionary<string, JsonElement> Read()
		{
			return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
		}

		/// Reads the file again (a fresh start of the program).
		public static void Load() { values = Read(); }

		static void Set(string key, object value) { values[key] = JsonSerializer.SerializeToElement(value); }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path, JsonSerializer.Serialize(values));
		}
	}
}
