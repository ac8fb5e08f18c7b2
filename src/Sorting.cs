using System;

/// <summary>
/// Sorts in place with any comparison, even one that answers at random.
/// </summary>
public static class Sorting {

	public static void QuickSort<T>(T[] items, Comparison<T> compare) {
		QuickSort(items, compare, 0, items.Length - 1);
	}

	private static void QuickSort<T>(T[] items, Comparison<T> compare, int first, int last) {
		if (first >= last) {
			return;
		}
		T pivot = items[last];
		int store = first;
		for (int i = first; i < last; i++) {
			if (compare(items[i], pivot) < 0) {
				T swap = items[i];
				items[i] = items[store];
				items[store++] = swap;
			}
		}
		items[last] = items[store];
		items[store] = pivot;
		QuickSort(items, compare, first, store - 1);
		QuickSort(items, compare, store + 1, last);
	}
}
