/*
 * Computes the vertical velocity that the owner adds to each move. Up input only sets a flag while
 * grounded, and the next VerticalVelocity call turns it into a jump, so jumps start inside the
 * physics step rather than in the input callback. Touching ground clears velocity and jump state;
 * in the air gravity accumulates every frame. Wall jumps reach Jump from outside and use half the
 * force and half the horizontal speed cap until landing.
 */
using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
    public class JumpPhysics
    {
        Vector3 verticalVelocity;
        CharacterController controller;
        RunnerConfiguration config;
        MazeView mazeView;
        VerticalInput input;
        CharacterControllerMazePhysics stateProvider;

        public bool isJumping { get; private set; }
        public JumpType jumpType { get; private set; }

        public JumpPhysics(MazeView view, VerticalInput input, CharacterController ctrl, RunnerConfiguration config, CharacterControllerMazePhysics stateProvider)
        {
            controller = ctrl;
            verticalVelocity = Vector3.zero;
            this.config = config;
            this.stateProvider = stateProvider;
            mazeView = view;
            input.onVerticalMovement += OnVerticalMove;
        }

        /// <summary>
        /// Casts 0.45 down from the feet on all layers, so a jump is accepted slightly before
        /// landing and short drops are not treated as falling.
        /// </summary>
        public bool groundedWithLeeway
        {
            get { return Physics.Raycast(controller.transform.position, -Vector3.up, 0.45f); }
        }

        void OnVerticalMove(VerticalInput.Direction dir)
        {
            if (stateProvider.gameOver)
            {
                return;
            }

            if (mazeView.GrieverChaseActive)
            {
                return;
            }

            if (dir == VerticalInput.Direction.up)
            {
                if (controller.isGrounded || groundedWithLeeway)
                {
                    hasJumpInput = true;
                }
            }
        }

        /// <summary>
        /// Example: jumpForce 10 gives 5 for a wall jump; a normal jump on a slippery slope is
        /// scaled by the up or down slope multiplier.
        /// </summary>
        public void Jump(JumpType type)
        {
            if (type == JumpType.WallJumpLeft || type == JumpType.WallJumpRight)
            {
                config.maxPhysicsSpeedScaleMultiplier = 0.5f;
                verticalVelocity = Vector3.up * config.jumpForce * 0.5f;
            }
            else
            {
                if (stateProvider.CurrentSlipperySlope != null)
                {
                    if (stateProvider.CurrentSlipperySlope.Direction == SlipperySlopeType.UP)
                    {
                        verticalVelocity = Vector3.up * config.jumpForce * GameCore.SLIPPERYSLOPE_UP_JUMP_MULTIPLIER;
                    }
                    else
                    {
                        verticalVelocity = Vector3.up * config.jumpForce * GameCore.SLIPPERYSLOPE_DOWN_JUMP_MULTIPLIER;
                    }
                }
                else
                {
                    verticalVelocity = Vector3.up * config.jumpForce;
                }
            }
            isJumping = true;
            jumpType = type;
        }


        bool hasJumpInput;

        /// <summary>
        /// Meant to be called once per frame; config.gravity is added straight to y, so its sign
        /// sets the fall direction, e.g. -30 at dt 0.02 adds -0.6 per frame. Pending jump input
        /// wins even on a grounded frame.
        /// </summary>
        public Vector3 VerticalVelocity()
        {
            if (hasJumpInput)
            {
                Jump(JumpType.Normal);
            }
            else if (controller.isGrounded)
            {
                config.maxPhysicsSpeedScaleMultiplier = 1f;
                verticalVelocity = Vector3.zero;
                isJumping = false;
            }
            else
            {
                verticalVelocity += new Vector3(0f, config.gravity * Time.deltaTime, 0f);
            }

            // Cleared on every call, so one press starts at most one jump.
            hasJumpInput = false;

            return verticalVelocity;
        }

        public enum JumpType
        {
            Normal, WallJumpLeft, WallJumpRight
        }
    }

}
