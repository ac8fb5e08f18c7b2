/*
 * A clickable marker for one Area. Awake builds a state-to-prefab lookup from the serialized list
 * and caches the glow materials and their starting colours. SetState replaces the graphic under
 * graphicLocator with the prefab for the new state. OnToggle plays a click sound, raises onToggled
 * and runs a one-time glow flash. SetGlow runs a looping pulse for selection. A click is refused
 * while the owning AreaMapLocation is UNAVAILABLE, so Init must run before the first click.
 */
using System.Collections.Generic;
using UnityEngine;
using MazeRunner;
using System.Collections;

public class AreaMapMarker : MonoBehaviour
{
    public enum State
    {
        UNAVAILABLE = 0,
        CURRENT = 2,
        COMPLETED = 4,
        INCOMPLETE = 8
    }

    [System.Serializable]
    public class StateObject
    {
        public State state;
        public GameObject prefab;
    }

    [SerializeField] private List<StateObject> stateMaterials = new List<StateObject>();
    [SerializeField] private Transform graphicLocator;
    [SerializeField] private Renderer highlightGlowRenderer;
    [SerializeField] private Animation toggleAnim;
    [SerializeField] private Renderer toggleGlowRenderer;
    [SerializeField] private AudioAsset clickLocked;
    [SerializeField] private AudioAsset clickavailable;
    [SerializeField] private Collider clickCollider;

    private Dictionary<State, GameObject> matDict;

    public Collider ClickCollider
    {
        get { return clickCollider; }
    }

    public AreaMapLocation MapLocation { get; private set; }

    public AreaMapMarker.State MarkerState
    {
        get { return markerState; }
    }

    public Area MyArea { get; private set; }
    
    public void SetArea(Area area)
    {
        MyArea = area;
    }

    private Material toggleMat;
    private Color origToggleColor;
    private Color pulseCol;
    private State markerState;

    public event System.Action<AreaMapMarker> onToggled = a => {};
    
    public void OnToggled()
    {
        onToggled(this);
    }
   
    protected void Awake()
    {
        matDict = new Dictionary<State, GameObject>(stateMaterials.Count);

        foreach (StateObject colPair in stateMaterials)
        {
            // A state listed twice makes Dictionary.Add throw.
            matDict.Add(colPair.state, colPair.prefab);
        }

        highlightGlowRenderer.enabled = false;
        toggleGlowRenderer.enabled = false;

        // Renderer.material returns this renderer's own material instance, so tinting it leaves
        // other markers unaffected.
        toggleMat = toggleGlowRenderer.material;
        origToggleColor = toggleMat.GetColor("_Color");
        pulseCol = highlightGlowRenderer.material.GetColor("_Color");
    }

    public void Init(AreaMapLocation mapLocation)
    {
        MapLocation = mapLocation;
    }

    public void SetState(AreaMapMarker.State state)
    {
        // Destroy takes effect at the end of the frame, so the old graphic stays briefly alongside
        // the new one.
        foreach (Transform child in graphicLocator)
        {
            Destroy(child.gameObject);
        }

        // A state missing from the list throws here. A null prefab returns early, leaving the
        // locator empty and MarkerState still at its previous value.
        GameObject nextGraphic = matDict[state];

        if (nextGraphic == null)
        {
            return;
        }

        GameObject graphicObj = (GameObject)Instantiate(matDict[state]);
        Transform graphicTransform = graphicObj.transform;
        graphicTransform.parent = graphicLocator;
        graphicTransform.localPosition = Vector3.zero;
        graphicTransform.localRotation = Quaternion.identity;
        graphicTransform.localScale = Vector3.one;


        markerState = state;
        // UNAVAILABLE never deactivates the marker, but any other state reactivates it, including
        // a child marker hidden by its locked parent.
        if (state != State.UNAVAILABLE)
        {
            gameObject.SetActive(true);
        }
    }

    public void SetAsSelected(bool selected)
    {
        SetGlow(selected);
    }

    public void OnToggle()
    {
        // The check reads the owning location's state, not this marker's own MarkerState.
        if (MapLocation.State == AreaMapMarker.State.UNAVAILABLE)
        {
            AudioPlayer.Blast(clickLocked);
            return;
        }

        AudioPlayer.Blast(clickavailable);
        onToggled(this);
        // Stopping first restarts the flash from the beginning when clicks come quickly.
        StopCoroutine("DoToggle");
        StartCoroutine("DoToggle");
    }

    private IEnumerator DoToggle()
    {
        toggleGlowRenderer.enabled = true;
        toggleAnim.Play();
        var t = new Timer(toggleAnim.clip.length);
        while (t)
        {
            // The factor is sin(progress·π). At progress 0.5 it is sin(π/2) = 1, giving the full
            // original colour, and it falls toward 0 at either end.
            toggleMat.SetColor("_Color", origToggleColor * Mathf.Sin(t.progress * Mathf.PI));
            yield return null;
        }
        toggleGlowRenderer.enabled = false;
        // Restores the original colour so the next flash scales from the same base.
        toggleMat.SetColor("_Color", origToggleColor);
    }

    public void SetGlow(bool enabled)
    {
        highlightGlowRenderer.enabled = enabled;

        if (!enabled)
        {
            StopCoroutine("Pulse");
            // Puts back the colour cached in Awake so the pulse cannot leave the glow dimmed.
            highlightGlowRenderer.material.SetColor("_Color", pulseCol);
        }
        else
        {
            StartCoroutine("Pulse");
        }
    }

    private IEnumerator Pulse()
    {
        Material mat = highlightGlowRenderer.material;
        while (true)
        {
            // (sin(5t)+1)·0.5 maps the pulse into 0..1 of pulseCol, with a period of 2π/5, about
            // 1.26 seconds.
            mat.SetColor("_Color", pulseCol * ((Mathf.Sin(Time.time * 5f) + 1f) * 0.5f));
            yield return null;
        }
    }
}
