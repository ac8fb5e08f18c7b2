/*
 * Handles ducking: down input shrinks the controller to slide size and starts a timer, while other
 * input or timer expiry restores standing size only when nothing is overhead. The owner calls
 * SetBlocked every frame, and a blocked slide ends on the next VerticalVelocity call without a
 * clearance check. VerticalVelocity is polled every frame, adding slideGravity only while airborne
 * and sliding.
 */
using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
    public class SlidePhysics
    {
        Vector3 verticalVelocity;
        CharacterController controller;
        CharacterStateProvider stateProvider;
        Transform trans;
        RunnerConfiguration config;
        MazeView mazeView;

        public bool isSliding
        {
            get
            {
                return sliding;
            }
        }
        bool sliding;
        Timer slideTimer;

        bool blocked;

        public SlidePhysics(MazeView view, VerticalInput input, CharacterController ctrl, RunnerConfiguration config, CharacterStateProvider stateProvider)
        {
            this.config = config;
            controller = ctrl;
            this.stateProvider = stateProvider;
            mazeView = view;
            trans = controller.transform;
            input.onVerticalMovement += OnVerticalMove;
        }

        public void SetBlocked(bool blocked)
        {
            this.blocked = blocked;
        }

        /// <summary>
        /// The center at half height keeps the capsule's bottom at the transform origin.
        /// </summary>
        void HandleOnRunnerSlideEnd()
        {
            if (controller != null)
            {
                controller.height = config.physicsHeight;
                controller.radius = config.physicsRadius;
                controller.center = new Vector3(0, config.physicsHeight / 2, 0);
            }
            else
            {
                Debug.Log("-------> this controller is null");
            }
        }

        void HandleOnRunnerSlideBegin()
        {
            slideTimer = new Timer((float)config.slideDuration);
            controller.height = config.slideHeight;
            controller.radius = config.slideRadius;
            controller.center = new Vector3(0, config.slideHeight / 2, 0);
            GlobalEvents.Invoke<RunnerSlideEvent>(new RunnerSlideEvent());
        }

        /// <summary>
        /// Down always starts a slide and resets the timer even when already sliding; other
        /// directions end it only if CanStand passes.
        /// </summary>
        void OnVerticalMove(VerticalInput.Direction dir)
        {
            if (stateProvider.gameOver)
            {
                return;
            }

            if (blocked)
            {
                return;
            }

            if (mazeView.GrieverChaseActive)
            {
                return;
            }

            if (dir == VerticalInput.Direction.down)
            {
                Slide(true);
            }
            else if (CanStand())
            {
                Slide(false);
            }
        }

        void Slide(bool to)
        {
            sliding = to;
            if (to)
            {
                HandleOnRunnerSlideBegin();
            }
            else
            {
                HandleOnRunnerSlideEnd();
            }
        }

        /// <summary>
        /// While sliding, controller.center is the slide center, so the ray starts low and must
        /// clear a full standing height.
        /// </summary>
        bool CanStand()
        {
            Debug.DrawRay(trans.position + controller.center, Vector3.up, Color.red);
            return !Physics.Raycast(trans.position + controller.center, Vector3.up, config.physicsHeight, config.slideRaycastLayer);
        }

        /// <summary>
        /// Example: slideDuration 0.8 ends the slide 0.8 s after the last down input, or later if
        /// something is overhead then.
        /// </summary>
        public Vector3 VerticalVelocity()
        {
            if (sliding)
            {
                if (slideTimer.expired && CanStand())
                {
                    Slide(false);
                }
            }

            if (blocked)
            {
                Slide(false);
            }

            // Ground resets velocity; in the air without sliding the previous value is kept.
            if (controller.isGrounded)
            {
                verticalVelocity = Vector3.zero;
            }
            else if (sliding)
            {
                verticalVelocity += new Vector3(0, config.slideGravity * Time.deltaTime, 0);
            }

            return verticalVelocity;
        }
    }
}
