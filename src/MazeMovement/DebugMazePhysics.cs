/*
 * Places the object each frame at the provider's lane-offset position facing its forward, with no
 * collision.
 */
using UnityEngine;

namespace MazeMovement
{
    public class DebugMazePhysics : MonoBehaviour
    {
        [SerializeField]
        PositionProvider targetPosition;

        void Update()
        {
            var data = targetPosition.data;
            transform.position = data.position + data.laneOffset;
            transform.forward = data.forward;
        }
    }
}
