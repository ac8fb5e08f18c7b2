using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// Steering from -1 to 1: how far the finger held on the screen is from where it came down,
    /// sideways, a full value at a fifth of the screen's width; 0 when no finger is down.
    /// </summary>
    public class HorizontalAnalogInput : MonoBehaviour
    {
        SwipeManager.SwipeHandle touch;

        public float Value
        {
            get
            {
                return touch ? Mathf.Clamp((touch.lastPosition.x - touch.firstPosition.x) / (Screen.width * 0.2f), -1f, 1f) : 0f;
            }
        }

        void Start()
        {
            Hierarchy.GetComponentWithTag<SwipeManager>().onSwipeDetected += handle => touch = handle;
        }
    }
}
