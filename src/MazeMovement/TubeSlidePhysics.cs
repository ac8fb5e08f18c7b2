/*
 * Moves the character during tube slides: the lateral position follows analog input, movement is
 * capped by the speed settings, and after each move the character is snapped onto the slide
 * surface below. Facing follows the path's forward, and distance between frames is summed.
 */
using UnityEngine;

namespace MazeMovement
{
    public class TubeSlidePhysics
    {
        PositionProvider positionProvider;
        CharacterController controller;
        Transform transform;
        RunnerConfiguration config;
        HorizontalAnalogInput input;

        Vector3? lastPosition;
        public SecureFloat distanceTravelled { get; private set; }

        public TubeSlidePhysics(HorizontalAnalogInput input, PositionProvider positionProvider, CharacterController ctrl, RunnerConfiguration config)
        {
            this.input = input;
            this.positionProvider = positionProvider;
            controller = ctrl;
            this.config = config;
            transform = ctrl.transform;
        }

        public CollisionFlags Update()
        {
            var data = positionProvider.data;
            var currentProjection = Vector3.Project(transform.position - data.position, data.right);

            // Input of ±1 targets ±2 units; at dt 0.02 the factor is 0.6, closing 60% of the gap
            // per frame.
            var targetProjection = Vector3.Lerp(currentProjection, input.Value * transform.right * 2f, Time.deltaTime * 30);

            var delta = data.position + targetProjection - transform.position;
            delta.y = 0f;
            // Unlike MovePhysics, no vertical velocity or speed multiplier is applied here.
            delta = Vector3.ClampMagnitude(delta, (float)config.runningAndSprintSpeed * (float)config.maxPhysicsSpeedScale * Time.deltaTime);

            distanceTravelled = distanceTravelled + (transform.position - (lastPosition ?? transform.position)).magnitude;
            lastPosition = transform.position;

            var flags = controller.Move(delta);
            transform.rotation = Quaternion.LookRotation(data.forward, Vector3.up);

            //Correctly project on slide surface
            RaycastHit hit;
            // Snaps to the first SlideSurface hit below a point 2 units above the character.
            if (Physics.Raycast(transform.position + Vector3.up * 2, -Vector3.up, out hit, 1000, 1 << LayerMask.NameToLayer("SlideSurface")))
            {
                transform.position = hit.point;
            }

            return flags;
        }
    }
}
