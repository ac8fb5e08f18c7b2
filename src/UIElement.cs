using UnityEngine;

/// <summary>
/// The abstract parent class of the UI elements.
/// Manages the element's size, offset and pivot, and calculates its corners and bounds.
/// </summary>

public abstract class UIElement : MonoBehaviour {
    /// <summary>
    /// Transform is retained so it only has to be looked up once.
    /// </summary>

    Transform trans;

    /// <summary>
    /// This is an offset applied to the UIElement to make it look how we want it to look without having to use negative indexes.
    /// If you had a window that was X=-10 Y=-10 it's hitbox would be the left bottom corner off screen.
    /// If we set the OffsetX/Y to 10 in this case, the contents are shifted back to positive indexes.
    /// This makes the UIElement so the origin is the left bottom corner, while showing it's contents at the positive indexes.
    /// </summary>

    [SerializeField, HideInInspector]
    int offsetX = 0, offsetY = 0;

    /// <summary>
    /// Width and height of the UI element.
    /// This assumes the element starts at the left bottom corner and extends up and to the right according to the UI widget's offset and size.
    /// </summary>

    [HideInInspector, SerializeField]
    int width = 100;

    [HideInInspector, SerializeField]
    int height = 100;
    
    /// <summary>
    /// Pivot point for the UIElement. Pivot points move the UIElements box to make it easy to position more complicated UIElements.
    /// </summary>
    
    [SerializeField, HideInInspector]
    UIPivot pivot = UIPivot.Center;

    /// <summary>
    /// The private transform component assigned to this UIElement.
    /// Keeping this in a field avoids looking up the transform every time.
    /// </summary>
    
    Transform Trans {
        get {
            // Unity's null check also treats a destroyed component as null, so the transform is
            // looked up again in that case.
            if (trans == null) trans = transform;
            return trans;
        }
    }

    /// <summary>
    /// MINIMUM DIMENSIONS.
    /// These keep elements from getting too small and unusable.
    /// </summary>

    public virtual int MinWidth { get { return 2; } }
    public virtual int MinHeight { get { return 2; } }

    /// <summary>
    /// Widget's width in pixels.
    /// </summary>
    
    public int Width {
        get {
            return width;
        }
        set {
            int min = MinWidth;
            // Values below the minimum, including zero and negatives, are raised to the minimum
            // rather than rejected.
            if (value < min) value = min;
            
            // MarkAsChanged runs only when the stored width really changes, so setting the same
            // value, or a clamped value equal to the current one, does nothing.
            if (width != value) {
                width = value;
                
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// Widget's height in pixels.
    /// </summary>

    public int Height {
        get {
            return height;
        }
        set {
            int min = MinHeight;
            if (value < min) value = min;
            
            if (height != value) {
                height = value;
                
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// X offset.
    /// </summary>

    public int OffsetX {
        get {
            return offsetX;
        }
        set {
            offsetX = value;
        }
    }

    /// <summary>
    /// Y offset.
    /// </summary>

    public int OffsetY {
        get {
            return offsetY;
        }
        set {
            offsetY = value;
        }
    }

    /// <summary>
    /// Pivot point, determines how the corners are positioned relative to the transform.
    /// </summary>

    public UIPivot Pivot {
        get {
            return pivot;
        }
        set {
            // As with Width and Height, MarkAsChanged runs only on a real change.
            if (pivot != value) {
                pivot = value;
                
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// Offset calculated from the pivot point.
    /// </summary>
    
    Vector2 PivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }
    
    /// <summary>
    /// Widget's 4 corners, starting from bottom-left and going clockwise.
    /// </summary>

    Vector3[] corners = new Vector3[4];

    /// <summary>
    /// Get the corners 0 1 2 3 as Vector3 world coordinates, starting from bottom-left and going clockwise.
    /// </summary>
    
    public virtual Vector3[] WorldCorners {
        get {
            // Both corner getters fill and return the same shared array, so the next call to
            // either one overwrites what an earlier caller got back. Copy the array if it has to
            // be kept.
            Vector2 offset = PivotOffset;

            // With a pivot offset of 0.5, Width 100 and OffsetX 10, fx = -50 + 10 = -40 and ex =
            // 60, so the box runs from -40 to 60.
            float fx = -offset.x * Width + OffsetX;
            float fy = -offset.y * Height + OffsetY;

            float ex = fx + Width;
            float ey = fy + Height;

            Transform wt = Trans;

            // The order is bottom-left, top-left, top-right, bottom-right. TransformPoint applies
            // the transform's position, rotation and scale.
            corners[0] = wt.TransformPoint(fx, fy, 0f);
            corners[1] = wt.TransformPoint(fx, ey, 0f);
            corners[2] = wt.TransformPoint(ex, ey, 0f);
            corners[3] = wt.TransformPoint(ex, fy, 0f);

            return corners;
        }
    }

    /// <summary>
    /// Local coordinates of the UIElements corners starting from left bottom and going clockwise.
    /// These take the UIPivot and Offset properties into account.
    /// </summary>
    
    public virtual Vector3[] localCorners {
        get {
            Vector2 offset = PivotOffset;
            
            float fx = -offset.x * Width + OffsetX;
            float fy = -offset.y * Height + OffsetY;

            float ex = fx + Width;
            float ey = fy + Height;

            corners[0] = new Vector3(fx, fy, 0f);
            corners[1] = new Vector3(fx, ey, 0f);
            corners[2] = new Vector3(ex, ey, 0f);
            corners[3] = new Vector3(ex, fy, 0f);

            return corners;
        }
    }
    
    /// <summary>
    /// Sets the width and height of the UIElement to the bounds of its content.
    /// </summary>

    public void FitToContent() {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(Trans);
        // The cast drops the fraction, so a content width of 99.7 becomes 99. The setter then
        // raises anything below MinWidth.
        Width = (int)bounds.size.x;
        Height = (int)bounds.size.y;
    }

    /// <summary>
    /// How big we actually are, calculated from the localCorners.
    /// </summary>

    public Bounds Bounds {
        get {
            Vector3[] cs = localCorners;

            // The box starts as a point at corner 0 rather than at the origin, so it covers only
            // the four corners.
            Bounds b = new Bounds(cs[0], Vector3.zero);
            for (int i = 1; i < 4; ++i) b.Encapsulate(cs[i]);
            
            return b;
        }
    }

    /// <summary>
    /// Border of the UIElement. Zero by default.
    /// </summary>
    
    public virtual Vector4 border { get { return Vector4.zero; } }

    /// <summary>
    /// Marks the element as having changed. Does nothing by default.
    /// </summary>

    public virtual void MarkAsChanged() {
        
    }
}
