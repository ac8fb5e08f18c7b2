/*
 * A map point for one Area. SetArea spawns a main marker at this transform and one child marker
 * for each child area at the AreaMapChildLocations slots. It subscribes each marker's onToggled so
 * that every toggle is raised again through this location's onToggled. State starts at INCOMPLETE
 * in Awake, and SetState also pushes the state to Label, which has to be assigned first.
 */
using UnityEngine;
using MazeRunner;
using System.Collections.Generic;

public class AreaMapLocation : MonoBehaviour
{
    [SerializeField] private Vector3 labelOffset;
    [SerializeField] private AreaMapMarker markerPrefab;
    [SerializeField] private AreaMapMarker childMarkerPrefab;

    public Vector3 LabelOffset
    {
        get { return labelOffset; }
    }

    private AreaLabel areaLabel;

    public AreaLabel Label
    {
        get { return areaLabel; }
        set { areaLabel = value; }
    }

    public Area MyArea { get; private set; }

    /// <summary>
    /// Checks only MyArea and its direct ChildAreas, one level deep, so SetArea must already have
    /// run.
    /// </summary>
    public bool ContainsArea(Area area)
    {
        if (MyArea == area)
            return true;

        foreach (var childArea in MyArea.ChildAreas)
        {
            if (childArea == area)
                return true;
        }
        return false;
    }

    public int sequence;

    private AreaMapMarker.State state;

    public AreaMapMarker.State State
    {
        get { return state; }
        private set { state = value; }
    }

    private AreaMapMarker mainMarker;
    public AreaMapMarker MainMarker
    {
        get { return mainMarker; }
    }

    private List<AreaMapMarker> childMarkers = new List<AreaMapMarker>();
    public IEnumerable<AreaMapMarker> ChildMarkers
    {
        get { return childMarkers; }
    }

    private List<Area> childAreas;
    
    public event System.Action<AreaMapLocation, AreaMapMarker> onToggled = (a, b) => { };

    public void OnMarkerToggled(AreaMapMarker marker)
    {
        onToggled(this, marker);
    }

    private void Awake()
    {
        State = AreaMapMarker.State.INCOMPLETE;
    }

    /// <summary>
    /// The main marker is spawned before the child markers. SpawnChildMarkers fills childAreas, and
    /// the loop below reads that list. Every child area takes the parent's unlocked flag, even one
    /// that got no marker for lack of a slot.
    /// </summary>
    public void SetArea(Area area)
    {
        MyArea = area;

        SpawnMainMarker();
        SpawnChildMarkers();

        foreach (var childArea in childAreas)
        {
            childArea.unlocked = MyArea.unlocked;
        }
    }

    public void SetState(AreaMapMarker.State state)
    {
        State = state;
        // Label has no default and is set only through its setter, so it has to be assigned before
        // this is called.
        Label.SetState(state);
    }

    private void SpawnMainMarker()
    {
        // The marker is parented under this location and its local position is zeroed, so it sits
        // exactly at this location's origin.
        var markerObject = (GameObject)Instantiate(markerPrefab.gameObject, transform.position, transform.rotation);
        markerObject.transform.parent = transform;
        markerObject.transform.localPosition = Vector3.zero;
        mainMarker = markerObject.GetComponentInChildren<AreaMapMarker>();
        mainMarker.Init(this);
        mainMarker.SetArea(MyArea);
        mainMarker.onToggled += OnMarkerToggled;
    }

    private void SpawnChildMarkers()
    {
        // Copies the children into a list so that child area i can be paired with slot i by index.
        childAreas = new List<Area>(MyArea.ChildAreas);

        if (childAreas.Count == 0)
            return;

        var locationList = new List<Transform>();
        // Child areas need an AreaMapChildLocations on this object or one of its children to
        // supply their slots.
        foreach (var location in GetComponentInChildren<AreaMapChildLocations>().Locations)
        {
            locationList.Add(location);
        }

        // Pairs only as many areas as there are slots. For example, 3 child areas and 2 slots give
        // markers to the first two areas only.
        for (int i = 0; i < Mathf.Min(childAreas.Count, locationList.Count); i++)
        {
            var trans = locationList[i];
            var markerObject =
                (GameObject)Instantiate(childMarkerPrefab.gameObject, transform.position, transform.rotation);
            markerObject.transform.parent = trans;
            markerObject.transform.localPosition = Vector3.zero;
            markerObject.transform.localRotation = Quaternion.identity;
            var marker = markerObject.GetComponentInChildren<AreaMapMarker>();
            marker.Init(this);
            marker.SetArea(childAreas[i]);
            marker.onToggled += OnMarkerToggled;
            childMarkers.Add(marker);
            // Each child marker starts UNAVAILABLE. SetState does not activate the object for that
            // state.
            marker.SetState(AreaMapMarker.State.UNAVAILABLE);
        }

        // When the parent area is locked, every child marker spawned above is hidden.
        if (AreaLibrary.Instance.IsLocked(MyArea))
        {
            foreach (var marker in childMarkers)
            {
                marker.gameObject.SetActive(false);
            }
        }
    }

    private Transform _trans;
    private Transform trans
    {
        get
        {
            if (_trans == null)
                _trans = transform;
            return _trans;
        }
    }

    protected void OnDrawGizmos()
    {
        // Only the vertical part of labelOffset is drawn. A gizmo marks it as a red stalk above
        // the location.
        DrawLocationGizmo(trans.position, new Vector3(0, labelOffset.y, 0), Color.red);
    }

    private void DrawLocationGizmo(Vector3 position, Vector3 offset, Color color)
    {
        Gizmos.color = color;
        Gizmos.DrawLine(position, position + offset);
        Gizmos.DrawSphere(position + offset, 0.05f);
        Gizmos.color = Color.white;
    }
}
