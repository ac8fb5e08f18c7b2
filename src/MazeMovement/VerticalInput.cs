using System;
using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// Swipes up or down on the screen, announced once each as soon as the finger has gone far enough.
    /// </summary>
    public class VerticalInput : MonoBehaviour
    {
        public enum Direction
        {
            up,
            down,
        }

        public event Action<Direction> onVerticalMovement = a => { };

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
            if (Mathf.Abs(move.y) > Mathf.Abs(move.x) && Mathf.Abs(move.y) > HorizontalInput.SWIPE_DISTANCE * Screen.height)
            {
                swipe = null;
                onVerticalMovement(move.y > 0 ? Direction.up : Direction.down);
            }
            else if (!swipe)
            {
                swipe = null;
            }
        }
    }
}
