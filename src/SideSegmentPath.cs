/*
 * A segment path that branches off a main path, adding the changePoint where it leaves and a
 * corner input direction.
 */
using UnityEngine;

[System.Serializable]
public class SideSegmentPath : SegmentPath {
    [SerializeField]
    private float _changePoint;
    [SerializeField]
    private CornerInputDirection _inputDirection;

    /// <summary>
    /// Copies path including its uid; the other constructor gets a fresh GUID from the base.
    /// </summary>
    public SideSegmentPath(float changePoint, CornerInputDirection inputDirection, SegmentPath path) : base(path)
    {
        this.changePoint = changePoint;
        this.inputDirection = inputDirection;
    }

    public SideSegmentPath(float changePoint, CornerInputDirection inputDirection, Transform referenceTransform, CompoundCurve curve, bool deadEnd) : base(referenceTransform, curve, deadEnd)
    {
        this.changePoint = changePoint;
        this.inputDirection = inputDirection;
    }

    /// <summary>
    /// Read by SegmentPathContainer as progress along the main path, passed to its GetPosition.
    /// </summary>
    public float changePoint
    {
        get
        {
            return _changePoint;
        }
        private set
        {
            _changePoint = value;
        }
    }

    public CornerInputDirection inputDirection
    {
        get
        {
            return _inputDirection;
        }
        private set
        {
            _inputDirection = value;
        }
    }
}
