using System.Linq;
using UnityEngine;

/// <summary>
/// Finds components up a transform's parents, or on the scene's objects by tag (the tag defaults
/// to the component type's name).
/// </summary>
public static class Hierarchy {

	public static T GetComponentInParents<T>(this Component component) {
		return component.GetComponentInParent<T>();
	}

	public static T GetComponentInParents<T>(this GameObject gameObject) {
		return gameObject.GetComponentInParent<T>();
	}

	public static T GetComponentWithTag<T>() {
		return GetComponentWithTag<T>(typeof(T).Name);
	}

	public static T GetComponentWithTag<T>(string tag) {
		return GetComponentsWithTag<T>(tag).FirstOrDefault();
	}

	public static T[] GetComponentsWithTag<T>(string tag) {
		return GameObject.FindGameObjectsWithTag(tag).SelectMany(g => g.GetComponents<T>()).ToArray();
	}
}
