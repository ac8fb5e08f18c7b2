using System;
using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// Swipes to the left or right on the screen, announced once each as soon as the finger has gone
    /// far enough sideways.
    /// </summary>
    public class HorizontalInput : MonoBehaviour
    {
        public enum Direction
        {
            left = -1,
            forward = 0,
            right = 1,
        }

        /// <summary>
        /// How far a finger must move, as a part of the screen's height, to count as a swipe.
        /// </summary>
        public const float SWIPE_DISTANCE = 0.05f;

        public event Action<Direction> onHorizontalMovement = a => { };

        SwipeManager.SwipeHandle swipe;

        void Start()
        {
            Hierarchy.GetComponentWithTag<SwipeManager>().onSwipeDetected += handle => swipe = handle;
        }

        void Update()
        {
            if (swipe == null)
            {
                return;
            }
            var move = swipe.lastPosition - swipe.firstPosition;
            if (Mathf.Abs(move.x) > Mathf.Abs(move.y) && Mathf.Abs(move.x) > SWIPE_DISTANCE * Screen.height)
            {
                swipe = null;
                onHorizontalMovement(move.x > 0 ? Direction.right : Direction.left);
            }
            else if (!swipe)
            {
                swipe = null;
            }
        }
    }
}
