using System;
using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// Taps on the screen: a finger lifted before it moved far enough to be a swipe.
    /// </summary>
    public class SprintInput : MonoBehaviour
    {
        public event Action onSprint = () => { };

        SwipeManager.SwipeHandle touch;

        void Start()
        {
            Hierarchy.GetComponentWithTag<SwipeManager>().onSwipeDetected += handle => touch = handle;
        }

        void Update()
        {
            if (touch == null)
            {
                return;
            }
            if ((touch.lastPosition - touch.firstPosition).magnitude > HorizontalInput.SWIPE_DISTANCE * Screen.height)
            {
                touch = null;
            }
            else if (!touch)
            {
                touch = null;
                onSprint();
            }
        }
    }
}
