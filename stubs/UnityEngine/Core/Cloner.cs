// Stand-in for the game engine's Instantiate: copies a hierarchy with its serialized fields, remapping
// references that point inside the copied hierarchy to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Copy(GameObject source)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			var copy = CopyTree(source, null, map, pairs);
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(parent == null ? source.name + "(Clone)" : source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			var t = go.transform;
			if (parent != null) { t.parent = parent; }
			// The root copy takes the source's local position, rotation and scale as its own.
			// Unity places a clone that has no parent at the original's world position and
			// rotation, so the two differ when the source has a parent.
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = go.AddComponent(c.GetType());
				map[c] = cc;
				pairs.Add((c, cc));
			}
			foreach (Transform child in source.transform) CopyTree(child.gameObject, t, map, pairs);
			if (!source.activeSelf) go.SetActive(false);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
			{
				if (type == typeof(Behaviour)) { ((Behaviour)to).enabled = ((Behaviour)from).enabled; break; }
				if (type == typeof(MonoBehaviour)) continue;
				foreach (var f in type.GetFields(Fields))
				{
					if (f.IsLiteral || f.IsNotSerialized || !engineType && (f.IsInitOnly || !Serialized(f))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map, depth));
				}
			}
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			var t = f.FieldType.IsArray ? f.FieldType.GetElementType()
				: f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0]
				: f.FieldType;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsSerializable || t.Assembly == typeof(Object).Assembly;
		}

		static object CopyValue(object value, object current, Dictionary<Object, Object> map, int depth)
		{
			// A null value is copied as null. For a field whose type is a plain serializable
			// class, Unity's serializer would give the clone a new instance there instead.
			if (value == null) return null;
			var obj = value as Object;
			if (obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : obj; }
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.Assembly == typeof(Object).Assembly && type.IsValueType) return value;
			if (value is Array)
			{
				var a = (Array)value;
				var copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), null, map, depth), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(CopyValue(item, null, map, depth));
				return list;
			}
			if (!type.IsSerializable || depth > 8) return current ?? value;
			var result = type.IsValueType || type.GetConstructor(Type.EmptyTypes) == null
				? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
				: Activator.CreateInstance(type, true);
			CopyFields(value, result, map, depth + 1);
			return result;
		}
	}
}
