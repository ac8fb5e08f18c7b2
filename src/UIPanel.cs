using UnityEngine;

/// <summary>
/// Groups the widgets below it: they are shown at the panel's alpha, in the order of the panels'
/// depths.
/// </summary>
public class UIPanel : MonoBehaviour {

	public float alpha = 1f;

	public int depth;
}
