/*
 * Keeps a UI label over a world-space target every frame. The target is projected through the main
 * camera to screen space and converted to canvas space. It is optionally clamped sideways so the
 * label stays within 5 pixels of the screen edges. A target behind the camera sends the label to z
 * -100 instead.
 */
using UnityEngine;

/// <summary>
/// Shows the UI for a certain location in the glade
/// </summary>
public class LocationLabel : MonoBehaviour
{
	
	private UICanvas _canvas;
	private Transform _trans;
	
	/// <summary>
	/// The used UICanvas
	/// </summary>
	private UICanvas canvas
	{
		get
		{
			if(_canvas==null)
			{
				_canvas = trans.GetComponentInParents<UICanvas>();
			}
			return _canvas;
		}
	}
	
	/// <summary>
	/// Cached transform
	/// </summary>
	private Transform trans
	{
		get
		{
			if(_trans==null)
			{
				_trans = transform;
			}
			return _trans;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(targetTransform == null)
		{
			return;
		}
		
		Vector3 origin = Camera.main.WorldToScreenPoint(targetTransform.position);
		// Screen-space z is the distance in front of the camera, so z <= 0 means the target is
		// behind it.
		if(origin.z>0)
		{
			var labelBounds = NGUIMath.CalculateAbsoluteWidgetBounds(label.transform);
			
			var max = canvas.CalculatePosition(new Vector2(Screen.width-5, Screen.height));
			var min = canvas.CalculatePosition(new Vector2(5, 0));
			var pos = canvas.CalculatePosition(new Vector2(origin.x, origin.y));
			
			// left right
			if(clamp)
			{
				// The clamp uses the label's half-width. With max.x of 400 and extents of 50, a
				// pos.x of 380 is pulled back to 350.
				if(pos.x + labelBounds.extents.x > max.x){ pos.x = max.x - labelBounds.extents.x; }
				if(pos.x - labelBounds.extents.x < min.x){ pos.x = min.x + labelBounds.extents.x; }
			}
			trans.position = pos;
		}
		else
		{
			// move off screen
			trans.position = new Vector3(0, 0, -100);
		}
	}
	
	[SerializeField]
	private UIWidget label;

	[SerializeField]
	private Transform targetTransform;

	[SerializeField]
	private bool clamp = true;
}
