/*
 * Turns swipes reported by the tagged SwipeManager into onSwipeProcessed events that carry the
 * swipe vector. It accepts only swipes that begin inside swipeBoundsWidget's screen rectangle,
 * finish within 0.3 seconds and cover at least 70 units. Each detected swipe restarts the
 * TrackSwipe coroutine, which follows the touch until it ends or leaves the bounds and then checks
 * the time taken and the distance moved.
 */
using System;
using System.Collections;
using UnityEngine;

public class SwipeNavigation : MonoBehaviour
{
	public event Action<Vector3> onSwipeProcessed = delegate(Vector3 a) {};
	/// <summary>
	/// The duration limit is in seconds and the distance limit is in the same screen units as the
	/// handle positions.
	/// </summary>
	private const float MAX_SWIPE_DURATION = 0.3f;
	private const float MIN_SWIPE_DISTANCE = 70f;
	
	private SwipeManager Swipe
	{
		get
		{
			return swipeManager ?? (swipeManager = Hierarchy.GetComponentWithTag<SwipeManager>("SwipeManager"));
		}
	}
	private SwipeManager swipeManager;
	
	[SerializeField]
	private UIWidget swipeBoundsWidget;
	private Camera UICamera
	{
		get
		{
			if (uiCamera == null) {
				uiCamera = Hierarchy.GetComponentInParents<Camera>(transform);
			}
			return uiCamera;
		}
	}
	private Camera uiCamera;
	
	void OnEnable()
	{
		Swipe.onSwipeDetected += OnSwipe;
	}
	
	void OnDisable()
	{
		Swipe.onSwipeDetected -= OnSwipe;
	}
	
	private void OnSwipe(SwipeManager.SwipeHandle handle)
	{
		// Swipes are ignored while time is stopped, for example when timeScale is 0.
		if (Time.timeScale <= 0f) {
			return;
		}
		StopCoroutine("TrackSwipe");
		StartCoroutine("TrackSwipe", handle);
	}
	
	private IEnumerator TrackSwipe(SwipeManager.SwipeHandle handle)
	{
		Vector2 lastPos = handle.lastPosition;
		Bounds b = swipeBoundsWidget.CalculateBounds(UICamera.transform);
		Rect rect = b.ScreenRect(UICamera.transform, UICamera);
		// The widget bounds become a screen Rect, and positions are Y-inverted before the test; a
		// swipe that starts outside is dropped.
		if (!rect.Contains(handle.lastPosition.InvertScreenY())) { 
			yield break;
		}
		
		Timer swipeTimer = new Timer(MAX_SWIPE_DURATION, true);
		
		// The last position is updated each frame until the handle ends or the previous position
		// falls outside the rectangle.
		while (handle && rect.Contains(lastPos.InvertScreenY()))
		{
			lastPos = handle.lastPosition;
			yield return null;
		}
		
		// The swipe counts only if it ended or left the rectangle before the 0.3-second timer ran
		// out.
		if (!swipeTimer.expired)
		{
			// this was a swipe.
			Vector3 delta = handle.firstPosition - lastPos;
			// The delta runs from the last point to the first, opposite to the finger's motion:
			// moving from x 300 to x 200 gives +100. Anything shorter than 70 raises no event.
			if (delta.magnitude < MIN_SWIPE_DISTANCE) {
				yield break;
			}
			onSwipeProcessed(delta);
		}
	}
}
