using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// Moves the runner's place through the maze at the runner's speed: along its path, onto a side
    /// path at the side path's change point when the last swipe went that way, and on into the segment
    /// the path leads to. Where no segment follows, the place stays at the path's end. The place
    /// stands still while this is disabled.
    /// </summary>
    public class MazeTraveller : MonoBehaviour
    {
        [SerializeField]
        MazeView view;
        [SerializeField]
        RunnerConfiguration configuration;

        void Update()
        {
            var segment = view.currentSegment;
            var path = view.currentPath;
            if (path == null)
            {
                return;
            }
            float time = view.currentPathTime + configuration.runningAndSprintSpeed * Time.deltaTime / path.length;

            if (path == segment.pathContainer.mainPath && view.cornerInput != HorizontalInput.Direction.forward)
            {
                var turn = view.cornerInput == HorizontalInput.Direction.left ? CornerInputDirection.Left : CornerInputDirection.Right;
                foreach (var side in segment.pathContainer.sidePaths)
                {
                    if (side.inputDirection == turn && view.currentPathTime < side.changePoint && time >= side.changePoint)
                    {
                        view.Place(segment, side, (time - side.changePoint) * path.length / side.length);
                        return;
                    }
                }
            }

            while (time >= 1f && path.connectedSegment != null)
            {
                float beyond = (time - 1f) * path.length;
                segment = path.connectedSegment;
                path = segment.pathContainer.mainPath;
                time = beyond / path.length;
            }
            view.Place(segment, path, Mathf.Min(time, 1f));
        }
    }
}
