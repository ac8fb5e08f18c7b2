/*
 * Describes one path through a maze segment as a curve in a reference transform's local space, and
 * converts its points and tangents to world space. The uid is a new GUID unless one is supplied or
 * copied. connectedSegment links the path to the segment built at its end.
 */
using UnityEngine;

[System.Serializable]
public class SegmentPath
{
    [SerializeField]
    private Transform _transform;
    [SerializeField]
    private CompoundCurve _curve;
    [SerializeField]
    private bool _deadEnd;
    [SerializeField, HideInInspector]
    private string _uid;

    public SegmentPath(Transform referenceTransform, CompoundCurve curve, bool deadEnd) : this(referenceTransform, curve, deadEnd, System.Guid.NewGuid().ToString()) { }
    public SegmentPath(Transform referenceTransform, CompoundCurve curve, bool deadEnd, string uid)
    {
        this.transform = referenceTransform;
        this.curve = curve;
        this.deadEnd = deadEnd;
        this.uid = uid;
    }

    /// <summary>
    /// Copies every serialized field including uid, so the copy has the same id as the source;
    /// connectedSegment is not copied.
    /// </summary>
    public SegmentPath(SegmentPath p) 
    {
        this.transform = p.transform;
        this.curve = p.curve;
        this.deadEnd = p.deadEnd;
        this.uid = p.uid;
    }

    public Transform transform
    {
        get
        {
            return _transform;
        }
        private set
        {
            _transform = value;
        }
    }

    public CompoundCurve curve
    {
        get
        {
            return _curve;
        }
        set
        {
            _curve = value;
        }
    }

    public bool deadEnd
    {
        get
        {
            return _deadEnd;
        }
        private set
        {
            _deadEnd = value;
        }
    }

    public string uid 
    {
        get 
        {
            return _uid;
        }
        private set 
        {
            _uid = value;
        }
    }

    public string name
    {
        get
        {
            return curve.name;
        }
    }

    /// <summary>
    /// As an auto-property it is not serialized by Unity, so links exist only at runtime.
    /// </summary>
    public Segment connectedSegment
    {
        get;
        set;
    }

    public Vector3 endPoint
    {
        get
        {
            return transform.TransformPoint(curve.destination);
        }
    }

    /// <summary>
    /// Tangent at curve parameter 1, normalized; beginDirection uses parameter 0 the same way.
    /// </summary>
    public Vector3 endDirection
    {
        get
        {
            return transform.TransformDirection(curve.Derivative(1)).normalized;
        }
    }

    public Vector3 beginPoint
    {
        get
        {
            return transform.TransformPoint(curve.origin);
        }
    }

    public Vector3 beginDirection
    {
        get
        {
            return transform.TransformDirection(curve.Derivative(0)).normalized;
        }
    }

    /// <summary>
    /// Returns 0 when no curve is assigned.
    /// </summary>
    public float length
    {
        get
        {
            return (curve == null) ? 0 : curve.length;
        }
    }

    /// <summary>
    /// The curve's Reparameterize converts progress to a curve parameter before evaluation, unlike
    /// GetTime, which returns the raw curve parameter.
    /// </summary>
    public Vector3 GetPosition(float progress)
    {
        float t = Reparameterize(progress);
        return transform.TransformPoint(curve.Evaluate(t));
    }


    /// <summary>
    /// Projects a world position onto the curve: it is converted into local space, matched to the
    /// closest curve point and returned in world space.
    /// </summary>
    public Vector3 GetPosition(Vector3 position)
    {
        return transform.TransformPoint(curve.ClosestPointOnCurve(transform.InverseTransformPoint(position), 15).curvePosition);
    }

    public Vector3 GetDirection(float progress)
    {
        float t = Reparameterize(progress);
        return transform.TransformDirection(curve.Derivative(t)).normalized;
    }

    public float GetTime(Vector3 pos)
    {
        return curve.ClosestPointOnCurve(transform.InverseTransformPoint(pos), 15).curveTime;
    }

    private float Reparameterize(float progress)
    {
        return curve.Reparameterize(progress, 10);
    }
    /// <summary>
    /// The curve is drawn under the transform's matrix, which is then restored because endPoint is
    /// already in world space. Paths that are not dead ends get a large red sphere while
    /// unconnected and a small green one once a segment is attached.
    /// </summary>
    public void DrawGizmos(Color? color = default(Color?))
    {
        Matrix4x4 gizMatrix = Gizmos.matrix;
        Gizmos.matrix = transform.localToWorldMatrix * gizMatrix;

        if (curve != null)
        {
            curve.DrawGizmos(100, color);
        }
        Gizmos.matrix = gizMatrix;
        if (!deadEnd)
        {
            Color oldGizColor = Gizmos.color;

            Gizmos.color = (connectedSegment == null) ? Color.red : Color.green;
            Gizmos.DrawSphere(endPoint, (connectedSegment == null) ? 0.5f : 0.15f);
            Gizmos.color = oldGizColor;
        }
    }
}
