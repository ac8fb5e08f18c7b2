using UnityEngine;

/// <summary>
/// Sums over the widgets of the interface: pivots and the boxes that widgets take up.
/// </summary>
public static class NGUIMath {

	/// <summary>
	/// Where the pivot sits in a box, from (0, 0) at its bottom-left to (1, 1) at its top-right.
	/// </summary>
	public static Vector2 GetPivotOffset(UIPivot pivot) {
		Vector2 v = Vector2.zero;
		if (pivot == UIPivot.Top || pivot == UIPivot.Center || pivot == UIPivot.Bottom) v.x = 0.5f;
		else if (pivot == UIPivot.TopRight || pivot == UIPivot.Right || pivot == UIPivot.BottomRight) v.x = 1f;
		if (pivot == UIPivot.Left || pivot == UIPivot.Center || pivot == UIPivot.Right) v.y = 0.5f;
		else if (pivot == UIPivot.TopLeft || pivot == UIPivot.Top || pivot == UIPivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>
	/// The box around every widget at or below the transform, in the transform's own space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) {
		return CalculateBounds(trans, trans);
	}

	/// <summary>
	/// The box around every widget at or below the transform, in world space.
	/// </summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) {
		return CalculateBounds(trans, null);
	}

	private static Bounds CalculateBounds(Transform trans, Transform relativeTo) {
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) {
			return new Bounds(relativeTo == null ? trans.position : Vector3.zero, Vector3.zero);
		}
		Bounds b = new Bounds();
		for (int i = 0; i < widgets.Length; ++i) {
			Vector3[] corners = widgets[i].WorldCorners;
			for (int c = 0; c < 4; ++c) {
				Vector3 p = relativeTo == null ? corners[c] : relativeTo.InverseTransformPoint(corners[c]);
				if (i == 0 && c == 0) b = new Bounds(p, Vector3.zero);
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}
