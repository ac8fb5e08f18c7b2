/*
 * Moves the character along the path given by a PositionProvider: lateral offset eases toward the
 * lane offset, horizontal movement is capped by speed settings, and the vertical velocity supplied
 * by the owner is applied on top. A downward push while grounded keeps the controller in contact,
 * and is undone when no ground is hit. It also sums the distance travelled between frames.
 */
using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
    public class MovePhysics
    {
        CharacterStateProvider stateProvider;
        PositionProvider positionProvider;
        CharacterController controller;
        Transform transform;
        RunnerConfiguration config;

        Vector3? lastPosition;
        /// <summary>
        /// Adds the distance moved since the previous call, measured before this frame's move, so
        /// the first call adds zero.
        /// </summary>
        public SecureFloat distanceTravelled { get; private set; }

        public MovePhysics(CharacterStateProvider stateProvider, PositionProvider positionProvider, CharacterController ctrl, RunnerConfiguration config)
        {
            this.stateProvider = stateProvider;
            this.positionProvider = positionProvider;
            controller = ctrl;
            this.config = config;
            transform = ctrl.transform;
        }

        public CollisionFlags Update(Vector3 verticalVelocity)
        {
            var data = positionProvider.data;
            // Example: offset 0, laneOffset 2, laneLerpSpeed 4, dt 0.1 moves the offset to 0.4
            // this frame.
            var currentProjection = Vector3.Project(transform.position - data.position, data.right);

            var targetProjection = data.laneOffset;
            var deltaProjection = targetProjection - currentProjection;
            deltaProjection = currentProjection
                + Vector3.ClampMagnitude(deltaProjection, config.laneLerpSpeed * Time.deltaTime);

            var delta = data.position + deltaProjection - transform.position;
            delta.y = 0f;
            // The maxPhysicsSpeedScaleMultiplier is halved during wall jumps, halving this cap.
            delta = Vector3.ClampMagnitude(delta, (float)config.runningAndSprintSpeed * (float)config.maxPhysicsSpeedScale * (float)config.maxPhysicsSpeedScaleMultiplier * Time.deltaTime);
            transform.forward = data.forward;

            distanceTravelled = distanceTravelled + (transform.position - (lastPosition ?? transform.position)).magnitude;
            lastPosition = transform.position;

            //extra ground velocity vector
            var extraVelocity = stateProvider.state == CharacterState.slipperySlopeDown ? 15f : 4f;

            // Express ground velocity to creature to check isGrounded true.
            bool grounded = controller.isGrounded && verticalVelocity.y <= 0;
            if (grounded)
            {
                verticalVelocity += Vector3.down * extraVelocity;
            }

            var flags = controller.Move(delta + verticalVelocity * Time.deltaTime);

            // With no ground below after the push, it is reversed so stepping off an edge does not
            // snap the character down.
            if (grounded && !flags.HasFlag(CollisionFlags.Below))
            {
                controller.Move(Vector3.up * extraVelocity * Time.deltaTime);
            }

            return flags;
        }
    }
}
