using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// Gives the place a runner heads for: a point on a path with the path's directions there, and the
    /// sideways offset of the runner's lane.
    /// </summary>
    public abstract class PositionProvider : MonoBehaviour
    {
        public struct Position
        {
            public Vector3 position;
            public Vector3 forward;
            public Vector3 right;
            public Vector3 laneOffset;
        }

        public abstract Position data { get; }
    }
}
