// Stand-in for the game engine's assets: Resources.Load (text files from a folder, ScriptableObject assets
// written there as JSON, other assets the player registered), TextAsset and ScriptableObject, plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }

		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			so.name = "";
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (Engine.assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
			bool text = type.IsAssignableFrom(typeof(TextAsset));
			if (!text && !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			var file = new[] { ".json", ".txt" }.Select(e => Path.Combine(Engine.resourcesFolder, path + e)).FirstOrDefault(File.Exists);
			if (file == null) return null;
			// Each call builds a new TextAsset and never caches it, so two loads of one path give
			// two different objects; Unity returns the same loaded asset each time.
			if (text) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			using (var json = JsonDocument.Parse(File.ReadAllText(file)))
				asset = AssetReader.Read(json.RootElement, type, Path.GetFileName(path));
			Engine.assets[path] = asset;
			return asset;
		}

		/// <summary>
		/// Nothing is unloaded here and the operation comes back already finished; Unity's call
		/// really frees unused assets and completes over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
	}

	/// A ScriptableObject asset written as a JSON object: its serialized fields by name ("script" names a
	/// subclass of the type asked for). A string where an asset is expected is that asset's Resources path;
	/// an object there is an asset of its own. Missing fields are filled as the engine does: arrays and
	/// lists empty, serializable classes with their own fields.
	static class AssetReader
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static ScriptableObject Read(JsonElement json, Type type, string name)
		{
			JsonElement script;
			if (json.TryGetProperty("script", out script)) type = type.Assembly.GetType(script.GetString());
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = name;
			Fill(so, json);
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}

		static void Fill(object target, JsonElement json)
		{
			for (var t = target.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral || !Cloner.Serialized(f)) continue;
					JsonElement value;
					if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(f.Name, out value)) f.SetValue(target, Value(value, f.FieldType));
					else if (f.GetValue(target) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(target, Value(default(JsonElement), f.FieldType));
				}
		}

		static object Value(JsonElement json, Type type)
		{
			bool missing = json.ValueKind == JsonValueKind.Undefined || json.ValueKind == JsonValueKind.Null;
			if (typeof(Object).IsAssignableFrom(type))
				return missing ? null : json.ValueKind == JsonValueKind.String ? Resources.Load(json.GetString(), type) : Read(json, type, "");
			if (type == typeof(string)) return missing ? "" : json.GetString();
			if (type.IsEnum) return missing ? Activator.CreateInstance(type) : json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
			if (type == typeof(bool)) return !missing && json.GetBoolean();
			if (type.IsPrimitive) return Convert.ChangeType(missing ? 0 : json.GetDouble(), type);
			var items = missing || json.ValueKind != JsonValueKind.Array ? new List<JsonElement>() : json.EnumerateArray().ToList();
			if (type.IsArray)
			{
				var array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(Value(items[i], type.GetElementType()), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in items) list.Add(Value(item, type.GetGenericArguments()[0]));
				return list;
			}
			var result = type.IsValueType || type.GetConstructor(Fields, null, Type.EmptyTypes, null) == null
				? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
				: Activator.CreateInstance(type, true);
			Fill(result, json);
			return result;
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;

		/// <summary>
		/// The fullscreen argument is ignored and only the two sizes are stored; Unity also applies
		/// the fullscreen mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			// This identifier is the lowercase hex SHA-1 of the machine name, so it changes when
			// the machine is renamed; Unity derives it from the device's hardware.
			get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}
}
