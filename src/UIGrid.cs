using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its children out in rows of cells, left to right and top to bottom.
/// </summary>
public class UIGrid : MonoBehaviour {

	[SerializeField]
	private float cellWidth = 200f;

	[SerializeField]
	private float cellHeight = 200f;

	/// <summary>
	/// Cells in a row; 0 puts every child in one row.
	/// </summary>
	[SerializeField]
	private int maxPerLine = 0;

	/// <summary>
	/// Whether the children are laid out in the order of their names rather than as they stand.
	/// </summary>
	public bool sorted;

	public void Reposition() {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf) {
				children.Add(child);
			}
		}
		if (sorted) {
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		for (int i = 0; i < children.Count; ++i) {
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			children[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, children[i].localPosition.z);
		}
	}
}
