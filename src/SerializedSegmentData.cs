/*
 * Defines the serialized form of a segment tree: obstacle entries with prefab name, pose, id and
 * behaviour data, connections that tie a prefab exit path to an optional child segment, and the
 * segment asset itself. A segment is built from a Segment prefab by Create or ReplacePrefab, which
 * record its bounds, a spawn point and one connection per exit. Prefabs are stored by name and
 * resolved from Resources on each access, and the distance and length queries look up paths on
 * that prefab's Segment component by each connection's pathUid. Obstacle ids are renumbered by
 * list position whenever an obstacle is added or removed.
 */
using System;
using System.Collections.Generic;
using SegmentId = System.String;
using ObstacleId = System.Int32;
using ConnectionId = System.String;
using Prefabs = System.String;
using UnityEngine;

[Serializable]
public class SerializedObstacleData {
    private int _prefab;
    [SerializeField] private string _prefabName;
    [SerializeField] private Vector3 _position;
    [SerializeField] private Quaternion _rotation;
    [SerializeField] private ObstacleId _id;
    [SerializeField] private ObstacleBehaviourData _behaviourData;

    public int obstacleSpecificIdentifier;

    /// <summary>
    /// The copy leaves _id and obstacleSpecificIdentifier at their defaults, and builds a new
    /// ObstacleBehaviourData from the source's one.
    /// </summary>
    public SerializedObstacleData(SerializedObstacleData data) {
        _prefabName = data._prefabName;
        _position = data._position;
        _rotation = data._rotation;
        _behaviourData = new ObstacleBehaviourData(data._behaviourData);
    }

    public SerializedObstacleData(GameObject prefab, Vector3 position, Quaternion rotation) {
        _prefabName = prefab.name;
        this.position = position;
        this.rotation = rotation;
        // Behaviour data is created from the prefab itself.
        _behaviourData = new ObstacleBehaviourData(prefab);
    }

    public SerializedObstacleData(GameObject prefab, Vector3 position, Quaternion rotation, ObstacleBehaviourData data) {
        this.prefabName = prefab.name;
        this.position = position;
        this.rotation = rotation;
        // The given behaviour data is stored as passed, so the caller and this obstacle share one
        // object.
        this._behaviourData = data;
    }

    public GameObject prefab {
        get {
            // Loads by name from Resources on every access without caching; a name with no asset
            // gives null.
            return Resources.Load<GameObject>(prefabName);
        }
        private set {
            _prefabName = value.name;
        }
    }

    public string prefabName {
        get {
            return _prefabName;
        }
        set {
            _prefabName = value;
        }
    }
    /// <summary>
    /// Set only by ReassignPrefab; as an auto-property it is not serialized by Unity, so it reads
    /// false again after a reload.
    /// </summary>
    public bool reassigned { get; private set; }

    public Vector3 position {
        get {
            return _position;
        }
        set {
            _position = value;
        }
    }

    public Quaternion rotation {
        get {
            return _rotation;
        }
        set {
            _rotation = value;
        }
    }

    public ObstacleId id {
        get {
            return _id;
        }
        set {
            _id = value;
        }
    }

    public ObstacleBehaviourData behaviourData {
        get { return _behaviourData; }
        set { _behaviourData = value; }
    }


    public SerializedObstacleData Clone() {
        // The copy constructor skips the id, so Clone sets it afterwards to keep the clone
        // numbered like the source.
        return new SerializedObstacleData(this) { _id = _id };
    }

    public void ReassignPrefab(GameObject prefab) {
        reassigned = true;
        // Only the name changes; position, rotation and behaviour data stay as they were.
        this.prefabName = prefab.name;
    }
}

[Serializable]
public class SerializedSegmentConnection : TreeDrawer<SerializedSegmentData>.TreeNodeConnection {
    // this field acts as a back-reference for the Mazebuilder
    // it is populated based on the mazes connection points and segments
    // upon successful build
    [SerializeField] private SerializedSegmentData _node;
    [SerializeField] private SegmentId _pathUid;
    [SerializeField] private ConnectionId _connectionUid;


    /// <summary>
    /// Each new connection gets a fresh GUID as its connectionUid, while pathUid names the exit
    /// path on the segment prefab.
    /// </summary>
    public SerializedSegmentConnection(SegmentId uid) {
        this.pathUid = uid;
        this._connectionUid = System.Guid.NewGuid().ToString();
    }

    public SerializedSegmentData node {
        get {
            return _node;
        }
        set {
            _node = value;
        }
    }
    public SegmentId pathUid {
        get {
            return _pathUid;
        }
        set {
            _pathUid = value;
        }
    }

    public ConnectionId connectionUid {
        get {
            return _connectionUid;
        }
        private set {
            _connectionUid = value;
        }
    }
}

public class SerializedSegmentData : ScriptableObject, TreeDrawer<SerializedSegmentData>.TreeNode {
    private int _prefab;
    [SerializeField] private string _prefabName;
    [SerializeField] private Bounds _bounds;
    [SerializeField] private SegmentSpawnData _spawnData;
    [SerializeField] private SerializedSegmentConnection[] _connections;

    [SerializeField] private List<SerializedObstacleData> _obstacles = new List<SerializedObstacleData>();

    private SerializedSegmentData() { }

    /// <summary>
    /// Gives TreeDrawer the stored array as is, without the empty-array substitution that the
    /// public connections property makes.
    /// </summary>
    IEnumerable<TreeDrawer<SerializedSegmentData>.TreeNodeConnection> TreeDrawer<SerializedSegmentData>.TreeNode.connections {
        get {
            return _connections;
        }
    }

    // public api for this class

    public GameObject prefab {
        get {
            return Resources.Load<GameObject>(prefabName);
        }
        private set {
            _prefabName = value.name;
        }
    }

    public string prefabName {
        get {
            return _prefabName;
        }
        set {
            _prefabName = value;
        }
    }
    public Bounds bounds {
        get {
            return _bounds;
        }
        set {
            _bounds = value;
        }
    }
    public SegmentSpawnData spawnData {
        get {
            return _spawnData;
        }
        private set {
            _spawnData = value;
        }
    }

    public List<SerializedObstacleData> obstacles {
        get {
            // A missing list yields a new empty list on each call rather than storing one.
            if (_obstacles == null) return new List<SerializedObstacleData>();
            return _obstacles;
        }
    }
    public void AddObstacle(SerializedObstacleData obstacle) {
        _obstacles.Add(obstacle);
        // Ids are renumbered after every change so they stay 0 to n-1 in list order.
        AssignObstacleIDs();
    }

    public void RemoveObstacle(SerializedObstacleData obstacle) {
        _obstacles.Remove(obstacle);
        AssignObstacleIDs();
    }

    public void AssignObstacleIDs() {
        // Ids are list positions, not stable keys: with three obstacles, removing the middle one
        // renumbers the last from 2 to 1.
        int gid = 0;
        foreach (var o in obstacles) {
            o.id = gid++;
        }
    }

    /// <summary>
    /// Both outputs stay infinite when no path matches; each keeps the minimum over paths.
    /// </summary>
    public void GetDistances(Vector3 localPosition, out float toStart, out float toEnd) {
        toStart = float.PositiveInfinity;
        toEnd = float.PositiveInfinity;

        // Each connection names one path on the prefab's Segment component; connections whose path
        // is not found are skipped.
        var segment = prefab.GetComponent<Segment>();
        foreach (var c in connections) {
            var p = segment.GetPathById(c.pathUid);
            if (p == null) {
                continue;
            }
            // Distances are measured against the path curve's origin and destination points.
            toStart = Mathf.Min(toStart, Vector3.Distance(localPosition, p.curve.origin));
            toEnd = Mathf.Min(toEnd, Vector3.Distance(localPosition, p.curve.destination));
        }
    }

    public float GetLength() {
        // Returns the longest single path among the connections, 0 when none is found; child
        // segments are not included.
        float longest = 0f;
        var segment = prefab.GetComponent<Segment>();
        foreach (var c in connections) {
            var p = segment.GetPathById(c.pathUid);
            if (p == null) {
                continue;
            }
            longest = Mathf.Max(longest, p.length);
        }

        return longest;
    }

    /// <summary>
    /// Averages over every connection whose path is found, each adding its path length plus its
    /// subtree's average; no such connection gives 0. Example: paths 10 and 20 with a 6 subtree
    /// on the second give (10 + 26) / 2 = 18.
    /// </summary>
    public float GetLengthRecursive() {
        float totalLength = 0f;
        int count = 0;

        // Without a loadable prefab this subtree counts as zero length.
        if (prefab == null) {
            return 0f;
        }

        var segment = prefab.GetComponent<Segment>();
        foreach (var c in connections) {
            var p = segment.GetPathById(c.pathUid);
            if (p == null) continue;

            var thisLength = p.length;
            // Open exits add only their own path length.
            var childLength = (c.node == null) ? 0f : c.node.GetLengthRecursive();
            totalLength += (thisLength + childLength);
            count++;
        }

        return count == 0 ? 0f : totalLength / count;
    }

    /// <summary>
    /// Recursive, parent before children, in connection array order; null connections and open
    /// exits are skipped.
    /// </summary>
    public IEnumerable<SerializedSegmentData> EnumerateSegments() {
        yield return this;
        foreach (var conn in connections) {
            if(conn != null && conn.node != null) {
                foreach (var d in conn.node.EnumerateSegments())
                    yield return d;
            }
        }
    }

    public SerializedSegmentConnection[] connections {
        get {
            if(_connections == null) {
                // Returns a new empty array on each call when none is stored, so callers can loop
                // without a null check.
                return new SerializedSegmentConnection[0];
            }
            return _connections;
        }
        private set {
            // Stores a copy of the given array, so later changes to the caller's array do not
            // reach this segment.
            _connections = new List<SerializedSegmentConnection>(value).ToArray();
        }
    }

    // implies the conversion from a prefab to a serialized segment
    public void ReplacePrefab(GameObject prefab) {
        // Connections are rebuilt one per exit with new GUIDs, so child nodes attached before are
        // dropped and earlier connectionUids no longer match. Prefab and bounds are set before the
        // try, so a failure leaves them already changed.
        var segment = prefab.GetComponent<Segment>();
        this.prefab = prefab;
        bounds = segment.bounds;
        // Any exception while reading exits or the main path's first point is replaced by one
        // naming the prefab, and the original exception is not kept.
        try {
            var con = new List<SerializedSegmentConnection>();
            foreach (var exit in segment.exits) {
                con.Add(new SerializedSegmentConnection(exit.uid));
            }
            connections = con.ToArray();

            // The spawn point is the main path's first position, converted into the segment
            // transform's local space.
            spawnData = new SegmentSpawnData(segment.trans.InverseTransformPoint(segment.pathContainer.mainPath.GetPosition(0)));
        }catch {
            throw new Exception("Missing curves in prefab: " + prefab.name);
        }
    }


    // implies the conversion from a prefab to a serialized segment
    public static SerializedSegmentData Create(Segment segment) {
        // Same steps as ReplacePrefab on a fresh instance; a failure throws before the instance is
        // returned.
        var serialized = CreateInstance<SerializedSegmentData>();
        serialized.prefab = segment.gameObject;
        serialized.bounds = segment.bounds;
        try {
            var con = new List<SerializedSegmentConnection>();
            foreach (var exit in segment.exits) {
                con.Add(new SerializedSegmentConnection(exit.uid));
            }
            serialized.connections = con.ToArray();
            serialized.spawnData = new SegmentSpawnData(segment.trans.InverseTransformPoint(
                segment.pathContainer.mainPath.GetPosition(0)));
        } catch {
            throw new Exception("Missing curves in prefab: " + segment.gameObject.name);
        }
        return serialized;
    }
}
