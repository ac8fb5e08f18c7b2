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

            /// <summary>
            /// A point given across (x), up (y) and along (z) the path from this place, in the world.
            /// </summary>
            public Vector3 TransformPoint(Vector3 local)
            {
                return position + right * local.x + Vector3.up * local.y + forward * local.z;
            }

            /// <summary>
            /// A world point across (x), up (y) and along (z) the path from this place.
            /// </summary>
            public Vector3 InverseTransformPoint(Vector3 world)
            {
                Vector3 d = world - position;
                return new Vector3(Vector3.Dot(d, right), d.y, Vector3.Dot(d, forward));
            }
        }

        public abstract Position data { get; }
    }
}
