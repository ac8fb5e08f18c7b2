using UnityEngine;

/// <summary>
/// An element of the interface that has a colour and belongs to a panel; it keeps its state and
/// draws nothing.
/// </summary>
public class UIWidget : UIElement {

	public Color color = Color.white;

	private UIPanel cachedPanel;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// The panel this widget belongs to: the nearest one up its hierarchy.
	/// </summary>
	public UIPanel panel {
		get { return cachedPanel ?? (cachedPanel = GetComponentInParent<UIPanel>()); }
	}

	/// <summary>
	/// The widget's box in the space of the given transform.
	/// </summary>
	public Bounds CalculateBounds(Transform relativeTo) {
		Vector3[] corners = WorldCorners;
		Bounds b = new Bounds(relativeTo.InverseTransformPoint(corners[0]), Vector3.zero);
		for (int i = 1; i < 4; ++i) {
			b.Encapsulate(relativeTo.InverseTransformPoint(corners[i]));
		}
		return b;
	}
}
