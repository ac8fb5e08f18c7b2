using System;
using UnityEngine;

/// <summary>
/// Follows touches on the screen. A touch is announced as it starts, with a handle that follows
/// it: the handle is true while the finger is down and keeps the first and the latest position.
/// Tagged "SwipeManager" so screens can find it.
/// </summary>
public class SwipeManager : MonoBehaviour {

	public class SwipeHandle {
		public Vector2 firstPosition;
		public Vector2 lastPosition;
		internal bool down;

		public static implicit operator bool(SwipeHandle handle) {
			return handle != null && handle.down;
		}
	}

	public event Action<SwipeHandle> onSwipeDetected = (handle) => { };

	private SwipeHandle current;

	protected void Update() {
		if (Input.GetMouseButtonDown(0) && UICamera.hoveredObject == null) {
			current = new SwipeHandle { firstPosition = Input.mousePosition, lastPosition = Input.mousePosition, down = true };
			onSwipeDetected(current);
		} else if (current != null) {
			current.lastPosition = Input.mousePosition;
			if (!Input.GetMouseButton(0)) {
				current.down = false;
				current = null;
			}
		}
	}
}
