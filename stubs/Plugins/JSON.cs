// Stand-in for the JSON library: decodes to Hashtable/ArrayList/float graphs and writes text, handing the parsing and writing on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Reflection;
using Newtonsoft.Json;

public static class JSON {
	/// Names the JSON key a field is written to and read from.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class JsonName : Attribute {
		public readonly string Name;

		public JsonName(string name) {
			Name = name;
		}
	}

	const int MaxDepth = 64;

	static readonly Dictionary<Type, Func<object, object>> exporters = new Dictionary<Type, Func<object, object>>();

	/// Objects become Hashtable, arrays ArrayList, numbers float; text that is not JSON gives null.
	public static object JsonDecode(string json) {
		if (json == null) {
			return null;
		}
		try {
			using (var reader = new JsonTextReader(new StringReader(json))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				reader.MaxDepth = MaxDepth;
				if (!reader.Read()) {
					return null;
				}
				object value = ReadValue(reader);
				while (reader.Read()) {
					if (reader.TokenType != JsonToken.Comment) {
						return null;
					}
				}
				return value;
			}
		} catch (JsonException) {
			return null;
		}
	}

	public static string JsonEncode(object json) {
		return ToJson(json);
	}

	/// Exporters first; then dictionaries, lists, and other objects by public or JsonName fields.
	public static string ToJson(object obj) {
		using (var text = new StringWriter(CultureInfo.InvariantCulture)) {
			using (var writer = new JsonTextWriter(text)) {
				writer.Formatting = Formatting.None;
				writer.FloatFormatHandling = FloatFormatHandling.Symbol;
				WriteValue(writer, obj, 0);
			}
			return text.ToString();
		}
	}

	public static T ToObject<T>(string json) {
		return JSONToObject<T>(JsonDecode(json));
	}

	/// Fills a T's fields from the keys present in a decoded graph; the rest keep their defaults.
	public static T JSONToObject<T>(object json) {
		return (T)Convert(json, typeof(T));
	}

	public static void RegisterExporter<TOut, TIn>(Func<TIn, TOut> exporter) {
		exporters[typeof(TIn)] = (value) => exporter((TIn)value);
	}

	static object ReadValue(JsonTextReader reader) {
		while (reader.TokenType == JsonToken.Comment) {
			if (!reader.Read()) {
				throw new JsonReaderException("Unexpected end of text.");
			}
		}
		switch (reader.TokenType) {
		case JsonToken.StartObject:
			var table = new Hashtable();
			while (true) {
				if (!reader.Read()) {
					throw new JsonReaderException("Unterminated object.");
				}
				if (reader.TokenType == JsonToken.Comment) {
					continue;
				}
				if (reader.TokenType == JsonToken.EndObject) {
					return table;
				}
				string key = (string)reader.Value;
				if (!reader.Read()) {
					throw new JsonReaderException("Missing value for " + key + ".");
				}
				table[key] = ReadValue(reader);
			}
		case JsonToken.StartArray:
			var list = new ArrayList();
			while (true) {
				if (!reader.Read()) {
					throw new JsonReaderException("Unterminated array.");
				}
				if (reader.TokenType == JsonToken.Comment) {
					continue;
				}
				if (reader.TokenType == JsonToken.EndArray) {
					return list;
				}
				list.Add(ReadValue(reader));
			}
		case JsonToken.Integer:
		case JsonToken.Float:
			if (reader.Value is BigInteger) {
				return (float)(BigInteger)reader.Value;
			}
			return System.Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
		case JsonToken.String:
		case JsonToken.Boolean:
			return reader.Value;
		case JsonToken.Null:
		case JsonToken.Undefined:
			return null;
		default:
			throw new JsonReaderException("Unexpected " + reader.TokenType + ".");
		}
	}

	static void WriteValue(JsonWriter writer, object value, int depth) {
		if (depth > MaxDepth) {
			throw new InvalidOperationException("JSON: nesting deeper than " + MaxDepth + " (a reference loop?)");
		}
		if (value == null) {
			writer.WriteNull();
			return;
		}
		Func<object, object> exporter;
		if (exporters.TryGetValue(value.GetType(), out exporter)) {
			WriteValue(writer, exporter(value), depth + 1);
			return;
		}
		if (value is string || value is char) {
			writer.WriteValue(value.ToString());
		} else if (value is bool) {
			writer.WriteValue((bool)value);
		} else if (value is Enum) {
			writer.WriteValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
		} else if (value is float) {
			writer.WriteValue((float)value);
		} else if (value is double) {
			writer.WriteValue((double)value);
		} else if (value is decimal) {
			writer.WriteValue((decimal)value);
		} else if (value is ulong) {
			writer.WriteValue((ulong)value);
		} else if (value.GetType().IsPrimitive) {
			writer.WriteValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
		} else if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				WriteValue(writer, entry.Value, depth + 1);
			}
			writer.WriteEndObject();
		} else if (value is IEnumerable) {
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value) {
				WriteValue(writer, item, depth + 1);
			}
			writer.WriteEndArray();
		} else {
			writer.WriteStartObject();
			foreach (FieldInfo field in Fields(value.GetType())) {
				writer.WritePropertyName(KeyOf(field));
				WriteValue(writer, field.GetValue(value), depth + 1);
			}
			writer.WriteEndObject();
		}
	}

	static IEnumerable<FieldInfo> Fields(Type type) {
		foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			if (field.IsDefined(typeof(NonSerializedAttribute), false)) {
				continue;
			}
			if (field.IsPublic || field.IsDefined(typeof(JsonName), true)) {
				yield return field;
			}
		}
	}

	static string KeyOf(FieldInfo field) {
		var name = (JsonName)Attribute.GetCustomAttribute(field, typeof(JsonName), true);
		return name != null ? name.Name : field.Name;
	}

	static object Convert(object value, Type type) {
		if (value == null) {
			return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
		}
		Type underlying = Nullable.GetUnderlyingType(type);
		if (underlying != null) {
			type = underlying;
		}
		if (type.IsInstanceOfType(value)) {
			return value;
		}
		if (type.IsEnum) {
			if (value is string) {
				return Enum.Parse(type, (string)value, true);
			}
			return Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		if (type == typeof(string) || type.IsPrimitive || type == typeof(decimal)) {
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		if (type.IsArray) {
			var items = (IList)value;
			Type element = type.GetElementType();
			Array array = Array.CreateInstance(element, items.Count);
			for (int i = 0; i < items.Count; i++) {
				array.SetValue(Convert(items[i], element), i);
			}
			return array;
		}
		if (type.IsGenericType) {
			Type definition = type.GetGenericTypeDefinition();
			Type[] arguments = type.GetGenericArguments();
			if (value is IDictionary && arguments.Length == 2 && (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>))) {
				var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments));
				foreach (DictionaryEntry entry in (IDictionary)value) {
					dictionary[Convert(entry.Key, arguments[0])] = Convert(entry.Value, arguments[1]);
				}
				return dictionary;
			}
			if (value is IList && arguments.Length == 1) {
				Type collection = type.IsInterface ? typeof(List<>).MakeGenericType(arguments) : type;
				object result = Activator.CreateInstance(collection);
				MethodInfo add = collection.GetMethod("Add", new Type[] { arguments[0] });
				foreach (object item in (IList)value) {
					add.Invoke(result, new object[] { Convert(item, arguments[0]) });
				}
				return result;
			}
		}
		if (value is IDictionary && !typeof(IEnumerable).IsAssignableFrom(type)) {
			var table = (IDictionary)value;
			object result = Activator.CreateInstance(type, true);
			foreach (FieldInfo field in Fields(type)) {
				string key = KeyOf(field);
				if (!field.IsInitOnly && table.Contains(key)) {
					field.SetValue(result, Convert(table[key], field.FieldType));
				}
			}
			return result;
		}
		throw new InvalidCastException("JSON: cannot turn a " + value.GetType().Name + " into a " + type.Name + ".");
	}
}
