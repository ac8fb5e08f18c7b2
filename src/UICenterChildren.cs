/*
 * Keeps the combined bounds of its NGUI widgets centered on the position the transform had in
 * Awake, re-centering every frame. In Horizontal and Vertical modes the offset goes through
 * FlattenY or FlattenX before it is applied.
 */
using UnityEngine;

public class UICenterChildren : MonoBehaviour
{
    private UICanvas _canvas;
    private UICanvas canvas {
        get {
            if(_canvas == null) {
                _canvas = transform.GetComponentInParents<UICanvas>();
            }
            return _canvas;
        }
    }
    private Vector3 basePos;

    public enum Mode
    {
        Horizontal,
        Vertical,
        Both
    }
    public Mode mode = Mode.Both;

    protected void Awake() {
        basePos = transform.position;
    }
    protected void Update() {
        RecenterChildren();
    }

    public void RecenterChildren() {
        Bounds widgetBounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
		// Example: base (0,0,0) and bounds center (2,1,0) give offset (-2,-1,0), which moves the
		// widgets back over the base point.
		Vector3 offset = basePos - widgetBounds.center;
        if(mode == Mode.Horizontal)
        {
            offset = offset.FlattenY();
        }
        else if(mode == Mode.Vertical)
        {
            offset = offset.FlattenX();
        }
		transform.position += offset;
    }
}
