/*
 * Shows an area's name on the map and dims or hides it to match the marker state. Initialize binds
 * the label to an AreaMapLocation and copies that location's area name into the text. SetState
 * stores the state and then applies it to the label root and every label under it.
 */
using UnityEngine;
using MazeRunner;

public class AreaLabel : MonoBehaviour
{
    [SerializeField] private UILabel areaLabel;
    [SerializeField] private GameObject labelRoot;
    [SerializeField] private GameObject markerFlagPrefab;

    public AreaMapMarker.State State { get; set; }
    public AreaMapLocation MarkerLocation { get; private set; }

    public Area Area { get; set; }

    private Transform _trans;

    public Transform Trans
    {
        get
        {
            if (_trans == null)
                _trans = transform;
            return _trans;
        }
    }

    public event System.Action<AreaLabel, bool> onCheckedChanged = (a,b) => { };
    private UIToggle _toggle;

    private UIToggle toggle
    {
        get
        {
            return _toggle ?? (_toggle = GetComponentInChildren<UIToggle>());
        }
    }

    public void Initialize(AreaMapLocation markerLocation)
    {
        MarkerLocation = markerLocation;
        Area = markerLocation.MyArea;
        areaLabel.text = Area.AreaName;
    }

    public void SetState(AreaMapMarker.State state)
    {
        State = state;
        SetLabelState(state);
    }

    private void SetLabelState(AreaMapMarker.State state)
    {
        // UNAVAILABLE deactivates the whole label root, and every other state shows it.
        labelRoot.SetActive(state != AreaMapMarker.State.UNAVAILABLE);

        foreach (UILabel l in labelRoot.GetComponentsInChildren<UILabel>())
        {
            // COMPLETED greys every UILabel under the root. Any other state sets them back to
            // white, so one label is never left grey after a state change.
            l.color = state == AreaMapMarker.State.COMPLETED ? Color.gray : Color.white;
        }
    }
}
