/// <summary>
/// Array helpers.
/// </summary>
public static class ArrayExtensions {

	/// <summary>
	/// One of the items, picked at random.
	/// </summary>
	public static T Random<T>(this T[] items) {
		return items[UnityEngine.Random.Range(0, items.Length)];
	}
}
