/*
 * Turns quick, short taps on map area markers into toggles while the map room screen is active.
 * Swipe events are subscribed only between the screen's activation and deactivation. Each swipe
 * starts a coroutine that raycasts at the touch-down point, waits for the swipe to end, and
 * toggles the hit marker only if the gesture was both brief and short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MapRoomMarkerClickManager : MonoBehaviour
{
    private  Dictionary<Collider, AreaLabel> markers; 


    private SwipeManager _swipeManager;


    [SerializeField]
    private IS_MapRoomLocation maproom;
    [SerializeField]
    private Camera referenceCamera;
    [SerializeField]
    private LayerMask clickLayer;

    /// <summary>
    /// Looks the swipe manager up by tag on first use and caches it.
    /// </summary>
    private SwipeManager swipeManager
    {
        get
        {
            return _swipeManager ?? (_swipeManager = Hierarchy.GetComponentWithTag<SwipeManager>("SwipeManager"));
        }
    }

    protected void Awake()
    {  
        maproom.onScreenActivated += OnScreenActivated;
        maproom.onScreenDeactivated += OnScreenDeactivated;
    }

    protected void OnDestroy()
    {
        maproom.onScreenActivated -= OnScreenActivated;
        maproom.onScreenDeactivated -= OnScreenDeactivated;
    }

    private void OnScreenActivated(InterfaceScreen screen)
    {        
        swipeManager.onSwipeDetected += OnSwipe;
    }

    private void OnScreenDeactivated(InterfaceScreen screen)
    {
        swipeManager.onSwipeDetected -= OnSwipe;
    }

    private void OnSwipe(SwipeManager.SwipeHandle handle)
    {
        if (Time.timeScale <= 0) return;
        StartCoroutine(TrackSwipe(handle));
    }

    private IEnumerator TrackSwipe(SwipeManager.SwipeHandle swipe)
    {
        var clickedMarker = GetClickedMapMarker(swipe.firstPosition);
        if (clickedMarker == null) yield break;

        // A swipe still running when this 0.3 s timer expires counts as a hold, not a tap, and is
        // dropped.
        var clickTimer = new Timer(0.3f, true);
        while (swipe)
        {
            if (clickTimer.expired) yield break;
            yield return null;
        }

        var startPoint = referenceCamera.ScreenToViewportPoint(swipe.firstPosition);
        var endPoint = referenceCamera.ScreenToViewportPoint(swipe.lastPosition);
        // Viewport units scale x by width and y by height. On a 1000x500 screen a 50 px horizontal
        // drag gives 0.05 and toggles, but a 50 px vertical drag gives 0.1 and does not.
        var dist = (endPoint - startPoint).magnitude;

        if (dist <= 0.06f)
        {
            clickedMarker.OnToggle();
        }
    }

    private AreaMapMarker GetClickedMapMarker(Vector2 clickPosition)
    {
        var ray = GetRay(clickPosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, clickLayer))
        {
            var marker = hit.collider.gameObject.GetComponent<AreaMapMarker>();
            if (marker != null) return marker;
        }
        return null;
    }

    private Ray GetRay(Vector2 swipePos)
    {
        // Flips y as Screen.height minus y before building the ray. The distance check uses
        // unflipped positions, which only changes the sign of the y difference.
        var screenPos = new Vector3(swipePos.x, Screen.height - swipePos.y, 0);
        return referenceCamera.ScreenPointToRay(screenPos);
    }   
}
